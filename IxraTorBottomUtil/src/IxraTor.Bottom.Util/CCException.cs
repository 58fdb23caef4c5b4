/*
 * Exception type whose text lives in the public ccMessage field; neither constructor passes text
 * to the base Exception, so Message keeps its default.
 */
namespace IxraTor.Bottom.Util
{
    using System;

    public class CCException : Exception
    {
        public string ccMessage;

        public CCException()
        {
            this.ccMessage = "";
        }

        public CCException(string cfMessage)
        {
            this.ccMessage = cfMessage;
        }
    }
}
