using System;

namespace Framework.Core
{
	/// <summary>
	/// The two-argument form of Framework.UEventHandler: an event held in an object, joined with +=,
	/// raised with Invoke and emptied with Clear.
	/// </summary>
	public class UEventHandler<T0, T1>
	{
		Action<T0, T1> handlers;

		public static UEventHandler<T0, T1> operator +(UEventHandler<T0, T1> e, Action<T0, T1> handler)
		{
			if (e == null)
			{
				e = new UEventHandler<T0, T1>();
			}
			e.handlers += handler;
			return e;
		}

		public void Invoke(T0 arg0, T1 arg1)
		{
			if (handlers != null)
			{
				handlers(arg0, arg1);
			}
		}

		public void Clear()
		{
			handlers = null;
		}
	}
}
