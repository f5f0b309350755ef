namespace ZaldeTro.Dranerel.Base
{
    public class FensatixResponse
    {
        public bool Status { get; set; }
        public string Response { get; set; }

        /// <summary>
        /// This can serve as the default response for most of the purposes
        /// </summary>
        public static FensatixResponse Success => success;

        /// <summary>
        /// This can server as the default false response for most of the purposes
        /// </summary>
        public static FensatixResponse Failure => failure;

        /// <summary>
        /// Shared single instances with public setters: changing Status or Response on Success or
        /// Failure changes it for every caller.
        /// </summary>
        static readonly FensatixResponse success;
        static readonly FensatixResponse failure;

        static FensatixResponse()
        {
            success = new FensatixResponse(true, "Success");
            failure = new FensatixResponse(false, "Failed");
        }

        public FensatixResponse(bool status, string response)
        {
            Status = status;
            Response = response;
        }

        public override string ToString()
        {
            // The bool prints as True or False, e.g. "True: Success".
            return Status + ": " + Response;
        }
    }
}
