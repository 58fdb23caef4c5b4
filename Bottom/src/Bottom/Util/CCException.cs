using System;

namespace IxraTor.Bottom.Util
{
	/// <summary>
	/// CC Exception
	/// </summary>
	public class CCException: Exception
	{
		public string ccMessage;


		/// <summary>
		/// initialize
		/// </summary>
		public CCException()
		{
			ccMessage = "";
		}


		/// <summary>
		/// initialize in a message type
		/// </summary>
		/// <param name="cfMessage">message</param>
		public CCException(string cfMessage)
		{
			// Only ccMessage is set; the inherited Exception.Message keeps its default text.
			ccMessage = cfMessage;
		}

	}
}
