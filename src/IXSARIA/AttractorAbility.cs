/*
 * Ability that, on use, spawns an effect parented to the runner and gives nearby tokens an
 * Attractor targeting the runner.
 */
namespace IXSARIA
{
    using Framework;
    using GridBasedRunner;
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName="Skill/Ability/AttractorAbility", fileName="AttractorAbility")]
    public class AttractorAbility : Ability
    {
        public float Range;
        public GameObject Fx;

        public override void Use()
        {
            base.Use();

            GameObject fx = Instantiate(Fx, Runner.Instance.transform.position, Quaternion.identity) as GameObject;
            fx.transform.parent = Runner.Instance.transform;

            foreach(Token t in FindObjectsOfType<Token>())
            {
                // Distance is strict: with Range 5, a token 4.9 away gets an Attractor aimed at
                // the runner, but one exactly 5 away does not.
                if((t.transform.position - Runner.Instance.transform.position).magnitude < Range)
                {   
                    Attractor target = t.gameObject.AddComponent<Attractor>();
                    target.Target = Runner.Instance.transform;
                }
            }
        }
    }
}
