/*
 * A serializable dictionary type that maps each villain value to a list of strings.
 */
using System;
using System.Collections.Generic;
using Framework.Core;

namespace IXSARIA.Procedural
{
    [Serializable]
    public class VillainCinematicsDictionary : UDictionary<EVillain, List<string>> { }
}
