/*
 * Asset holding the serialized list of Module entries that make up a module pool.
 */
using Framework;
using System.Collections.Generic;
using Framework.ProceduralGeneration;
using UnityEngine;
using Framework.Core;

namespace GridBasedRunner
{
    [CreateAssetMenu]
    public class ModulePool : ScriptableObject
    {
        public List<Module> Modules;
        public void AssignFromFolder()
        {
        }
    }
}
