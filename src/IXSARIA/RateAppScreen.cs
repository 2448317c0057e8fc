/*
 * Modal rate-the-app prompt whose static onSelection event receives true on confirm and false on
 * cancel or the back button. Handlers are cleared after firing, so each subscription answers one
 * prompt.
 */
using Framework.UI;
using Framework;
using Framework.Core;

namespace IXSARIA
{
	public class RateAppScreen : View
	{
		static RateAppScreen instance;
		public static RateAppScreen Instance{get{return instance;}}

		public static UEventHandler<object, bool> onSelection = new UEventHandler<object, bool>();

		public RateAppScreen()
		{
			instance = this;
		}

		public override void Start()
		{
			base.Start();
			GameManager.Instance.AndroidBackButtonPressed += Close;
		}

		void Close()
		{
			HandleCancel();
			UIManager.CloseView(this);
		}

		public static void Pop()
		{
			// Instance is cleared before the old prompt closes, so its OnDestroy sees it is no
			// longer current and keeps any handlers subscribed just before Pop.
			instance = null;
			UIManager.CloseAllViewOfType<RateAppScreen>();
			UIManager.ShowView<RateAppScreen>(ViewLayers.Modal);
		}

		public override void OnDestroy()
		{
			GameManager.Instance.AndroidBackButtonPressed -= Close;
			// Handlers still attached when the current prompt is destroyed are dropped, so they cannot
			// fire for a later prompt.
			if(instance == this && onSelection != null) onSelection.Clear();
			base.OnDestroy();
		}

		public void HandleCancel()
		{
			if (onSelection != null) 
			{
				onSelection.Invoke(this, false);
				onSelection.Clear();
			}
		}

		public void HandleConfirm()
		{
			if (onSelection != null) 
			{
				onSelection.Invoke(this, true);
				onSelection.Clear();
			}
		}
	}
}
