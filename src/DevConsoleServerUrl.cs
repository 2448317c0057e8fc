/*
 * Keeps a server address in a developer console text field: Init fills the field and stores a
 * callback, OnTextUpdate passes each edited text to that callback, and three preset handlers
 * overwrite the field with a local host, a default address or the streaming assets path.
 */
using UnityEngine;
using System;
using Framework;

public class DevConsoleServerUrl : MonoBehaviour
{
    private const string LocalServerUrl = "localhost:8000";
    private const string DefaultServerUrl = "http://qa-assets.example/YOUR_BUNDLE_ID";

    [SerializeField]
    Framework.UI.UInputField inputField;

    private Action<string> OnValueChanged;

    public string CurrentValue
    {
        get
        {
            return inputField.Input.text;
        }
    }

    public void Init(string text, Action<string> OnValueChanged)
    {
        inputField.Input.text = text;
        this.OnValueChanged = OnValueChanged;
    }

    /// <summary>
    /// Does nothing if Init has not yet supplied a callback.
    /// </summary>
    public void OnTextUpdate(object obj, string text)
    {
        if (OnValueChanged != null)
        {
            OnValueChanged(text);
        }
    }

    public void OnGameServer()
    {
        inputField.Input.text = DefaultServerUrl;
    }

    public void OnLocalServer()
    {
        inputField.Input.text = LocalServerUrl;
    }

    public void OnStreamingAssetServer ()
	{
		inputField.Input.text = Application.streamingAssetsPath;
	}
}
