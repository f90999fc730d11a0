/*
 * Stand-in for the Facebook SDK's IShareResult.
 */
namespace Facebook.Unity
{
    public interface IShareResult : IResult
    {
    }
}
