/*
 * Asset holding a newspaper's localized title and image, created from the asset menu. It also
 * declares three outcomes: escaped, fled and captured.
 */
using UnityEngine;
using Framework.Localization;
using Framework.Core;

[CreateAssetMenu(fileName = "NewspaperData", order=0 )]
public class NewspaperData : ScriptableObject
{
	public enum NewspaperItems
	{
		Escaped,
		Fled,
		Captured
	}

	[SerializeField] TextID title;
	[SerializeField] TextureReference newspaperImage;

	public TextID Title{get{return title;}}
	public TextureReference NewspaperImage{get{return newspaperImage;}}
}
