// Stand-in for Stan's Assets foundation types (SA.Foundation.Templates): the plain result every service
// answers with. SA.Foundation.Events and SA.CrossPlatform.App are only imported: one empty placeholder each.
namespace SA.Foundation.Templates
{
    public class SA_Error
    {
        public int Code { get; private set; }
        public string Message { get; private set; }
        public string FullMessage { get { return Code + "::" + Message; } }

        public SA_Error(int code, string message) { Code = code; Message = message; }

        public override string ToString() { return FullMessage; }
    }

    /// <summary>A success when it holds no error.</summary>
    public class SA_Result
    {
        public SA_Error Error { get; private set; }
        public bool IsSucceeded { get { return Error == null; } }
        public bool IsFailed { get { return Error != null; } }

        public SA_Result() { }
        public SA_Result(SA_Error error) { Error = error; }
    }
}

namespace SA.Foundation.Events { internal static class Placeholder { } }
namespace SA.CrossPlatform.App { internal static class Placeholder { } }
