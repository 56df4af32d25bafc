/*
 * Edit is zero and so the default; Insert follows as one.
 */
namespace Core.Contract.Spitfire
{
    public enum Mode
    {
        Edit = 0, Insert
    }
}
