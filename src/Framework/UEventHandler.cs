using System;

namespace Framework
{
	/// <summary>
	/// An event held in an object, so that it can live in a static field that handlers join with
	/// += and leave with -=. Clear drops every handler.
	/// </summary>
	public class UEventHandler
	{
		Action handlers;

		public static UEventHandler operator +(UEventHandler e, Action handler)
		{
			if (e == null)
			{
				e = new UEventHandler();
			}
			e.handlers += handler;
			return e;
		}

		public static UEventHandler operator -(UEventHandler e, Action handler)
		{
			if (e != null)
			{
				e.handlers -= handler;
			}
			return e;
		}

		public void Invoke()
		{
			if (handlers != null)
			{
				handlers();
			}
		}

		public void Clear()
		{
			handlers = null;
		}
	}
}
