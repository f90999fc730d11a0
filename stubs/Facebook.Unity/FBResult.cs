/*
 * The answer the Facebook stand-in gives every call: neither cancelled nor failed.
 */
namespace Facebook.Unity
{
    public class FBResult : ILoginResult, IShareResult
    {
        public string Error { get { return null; } }
        public bool Cancelled { get { return false; } }
    }
}
