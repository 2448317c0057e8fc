/*
 * A view adding nothing to the View base class.
 */
using UnityEngine;
using Framework.UI;
using Framework.Audio;
namespace IXSARIA
{
    public class EmptyScreen : View
    {
    }
}
