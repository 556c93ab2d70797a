/*
 * Holds the outcome of one passport HTTP call: res is -1 for a transport error, -2 when no body
 * object was produced, and 0 with data set otherwise.
 */
using LitJson;
using System.Collections.Generic;


namespace PP
{
    public class CallbackData
    {   
        public int res = -1;
        public JsonData data;
        public string err { get; set; }
        public string body { get; set; }

        private List<string> ErrorFilter = new List<string>();

        public bool Success
        {
            get
            {
                // Example: with res 0 and returnCode "1001", Success is true only after
                // Filter("1001") or Filter("*"); with res -1 or -2 it is never true.
                return !WWWError && (ReturnCode == "0" || MuteNoneHttpErrors || ErrorFilter.Contains(ReturnCode));
            }
        }

        public string ReturnCode
        {
            get
            {
                return (res == 0 && data.Contains("returnCode")) ? data["returnCode"].ToString() : res.ToString();
            }
        }

        public bool WWWError
        {
            get { return res == -1 || res == -2; }
        }

        public bool MuteNoneHttpErrors { get; protected set; }

        public void Filter(string f)
        {
			if (MuteNoneHttpErrors)
			{
				return;
			}

			// "*" mutes every non-transport code and empties the list, and any later Filter call
			// is then ignored.
			if (f == "*")
            {
                MuteNoneHttpErrors = true;
                ErrorFilter.Clear();
                return;
            }

            if (!ErrorFilter.Contains(f))
            {
                ErrorFilter.Add(f);
            }
        }
    }
}
