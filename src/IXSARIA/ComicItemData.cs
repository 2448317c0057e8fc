/*
 * Content item that adds a comic URL string.
 */
using UnityEngine;

namespace IXSARIA
{
    public class ComicItemData : ContentItemData
    {
        public string comicURL;
    }
}
