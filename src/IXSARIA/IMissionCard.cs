/*
 * Contract for a mission card: a play-click handler and access to its play button.
 */
using UnityEngine;
using Framework.UI;

namespace IXSARIA
{
	public interface IMissionCard
	{

		void OnPlayClicked (); 
       	
		UButton GetPlayButton();

	}
}
