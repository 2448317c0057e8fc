using GridBasedRunner;
using UnityEngine;

public class ShieldVisual : MonoBehaviour
{
    public MeshRenderer mr;
    public Transform Fx;

    void Update()
    {
        Runner runner = Runner.Instance;
        if (runner == null || runner.CurrentHero == null || mr == null)
            return;

        // Shield only shows while the runner is close to the ground.
        mr.enabled = runner.HaveShield && runner.Coord.Y < 10;
        // The effect follows the renderer, so both hide together once the runner's Y coordinate
        // reaches 10.
        if (Fx != null)
            Fx.gameObject.SetActive(mr.enabled);
    }
}
