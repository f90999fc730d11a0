/*
 * Stand-in for the Facebook SDK's IResult: whether a call was cancelled or failed.
 */
namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }
}
