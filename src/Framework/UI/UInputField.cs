using UnityEngine;
using UnityEngine.UI;

namespace Framework.UI {

	/// <summary>
	/// Holds the text input field of a form row.
	/// </summary>
	public class UInputField : MonoBehaviour {

		public InputField Input;
	}
}
