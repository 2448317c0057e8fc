/*
 * Passes the hero to place in the team to SwapHeroTryOutScreen.
 */
namespace IXSARIA
{
    public class SwapHeroTryoutViewInfo : Framework.UI.IViewInfo
    {
        public GridBasedRunner.Hero hero;
    }
}
