/*
 * A view that adds nothing to the View base class.
 */
using UnityEngine;
using Framework.Core;
using Framework.Localization;
using Framework.UI;
using Framework;

namespace IXSARIA
{
    public class EndGameScreen : View
    {
    }
}
