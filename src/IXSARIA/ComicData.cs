/*
 * Content data whose items are comic entries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace IXSARIA
{
    public class ComicData : ContentData
    {
        public List<ComicItemData> items;
    }
}
