/*
 * View info that describes what a loading transition should open: either a view type or a scene
 * name, plus the layer and an inner view info to pass along.
 */
using System;
using Framework.UI;

namespace IXSARIA
{
    public class LoadingViewInfo : IViewInfo
    {
        public IViewInfo viewInfo;
        
        public System.Type viewToLoad;

        public System.Type waitForView;
        
        public ViewLayers layer = ViewLayers.Main;

        public string sceneToLoad = string.Empty;

        public LoadingViewInfo() { }

        /// <summary>
        /// A Type argument sets viewToLoad and a string sets sceneToLoad; any other object, null
        /// included, leaves both at their defaults.
        /// </summary>
        public LoadingViewInfo(object itemToLoad, IViewInfo viewInfo = null)
        {
            if (itemToLoad is System.Type)
            {
                viewToLoad = (System.Type)itemToLoad;
            }
            else if (itemToLoad is string)
            {
                sceneToLoad = itemToLoad as string;
            }

            this.viewInfo = viewInfo;
        }
    }
}
