using Core.Contract.Interfaces.Spitfire;

namespace Core.Service.Spitfire
{
    public partial class PTNetworkService : HeaderedBaseService, IPTNetworkService, IHeaderedService
    {
    }
}
