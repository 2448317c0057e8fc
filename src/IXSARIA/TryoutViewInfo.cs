/*
 * Hands a Tryout to a DailyTryoutPanel through SetData.
 */
using UnityEngine;

using Framework.UI;

namespace IXSARIA
{
    public class TryoutViewInfo : IViewInfo
    {
        public Tryout tryout;
    }

}
