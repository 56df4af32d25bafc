/*
 * Result envelope: a success flag and a message list that starts empty, with Result<T> adding a
 * typed Data payload.
 */
using System.Collections.Generic;

namespace Core.Contract.LicenseCenter.ConcurrentLicense.Response
{
    public class ResultBase : IResultBase
    {
        public bool Succeeded { get; set; }
        public List<string> Messages { get; set; } = new List<string>();
    }
    public class Result<T> : ResultBase, IResult<T>
    {
        public T Data { get; set; }
    }
}
