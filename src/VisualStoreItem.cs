/*
 * UI entry that fills a store item's icon, title, price and description from a StoreItem and its
 * product, hiding the info icon.
 */
using Framework.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VisualStoreItem : MonoBehaviour
{
	//Serialized Fields
	[SerializeField]
    private RawImage productIcon;
	[SerializeField]
	private TextMeshProUGUI txtTitle;
    [SerializeField]
    private TextMeshProUGUI txtPrice;
    [SerializeField]
    private TextMeshProUGUI txtDescription;
    [SerializeField]
    private Image infoIcon;

    public void Init (StoreItem si)
    {
        infoIcon.gameObject.SetActive(false);
		productIcon.texture = si.productIcon;

        string title = si.product._title;
        // Cuts the title at its last opening parenthesis and also drops the character just before
        // it, so "Gold Pack (Store)" becomes "Gold Pack".
        if (title.LastIndexOf("(", System.StringComparison.Ordinal) != -1)
        {
            title = title.Substring(0, title.LastIndexOf("(", System.StringComparison.Ordinal) -1);
        }
		txtTitle.text = title;
        txtPrice.text = si.product._price;
        txtDescription.text = si.product._description;
    }
}
