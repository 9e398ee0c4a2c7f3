/*
 * Server-side IViewState with no user interface. Display calls do nothing, CanVerifyViews reports
 * false, and IsCurrentView and HasEventOccurred report true for any argument, so checks that wait
 * on the view pass at once.
 */
namespace SYRIVO.GameShared
{
	public class ServerViewState : IViewState
	{
		private Engine m_engine;
		
		public ServerViewState()
		{

		}
		
		public void SetEngine(Engine engine)
		{
			m_engine = engine;
		}

		public void ClearState()
		{
		}

		/// <summary>
		/// Views cannot be verified here, since nothing is ever shown.
		/// </summary>
		public bool CanVerifyViews()
		{
			return false;
		}
		
		public bool IsCurrentView(string viewName)
		{
			return true;
		}

		public void ShowView(string name)
		{
		}
		
		public void MapZoomTo(string target)
		{
		}

		public void ShowOverlay(string view)
		{
		}

		public void CloseOverlay()
		{
		}

		public void SetHighlight(string objectName)
		{
		}

		public void SetText(string textKey, string textValue)
		{
		}

		public void HideText()
		{
		}
		
		public void ShowGuideFinger(string value)
		{
		}

		public void HideGuideFinger()
		{
		}

		public void Spin(string sector)
		{
		}
		
		/// <summary>
		/// Any event name counts as having occurred.
		/// </summary>
		public bool HasEventOccurred(string Event)
		{
			return true;
		}
		public void Reset()
		{
		}
		
		public void NamePopup(string configValue)
		{
		}
		
	    public void AvatarPopup()
	    {
	    }
	    
		public void SetTaskDialogText(string text)
		{
		}
		
		public void UpdateMapDrops()
		{
		}

	}
}
