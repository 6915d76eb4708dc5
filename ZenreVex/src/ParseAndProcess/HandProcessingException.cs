using System;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// A hand that can't be processed; the Hand factories catch it and return null.
	/// </summary>
	public class HandProcessingException : Exception
	{
		public HandProcessingException(string message, Exception innerException = null)
			: base(message, innerException)
		{
		}
	}
}
