/*
 * A burst attack. apply requires a target within AttackRange; otherwise it orders an attack move
 * and destroys itself. Update then fires up to five attacks 0.1 seconds apart, each at 30% of
 * APTotal, and keeps the ship's reloadValue at 0 while the burst runs. The component destroys
 * itself once shots run out or the target is gone.
 */
using UnityEngine;

public class SkillRapidFire : MonoBehaviour
{
    private ShipT9 ship;
    private float SHOT_PERIOD = 0.1f;
    private int SHOT_COUNT = 5;

    private IUnitShootee target;
    private bool running;
    private float timer;
    private int remainShotCount;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (running)
        {
            // Reload is held at zero for the whole burst.
            ship.reloadValue = 0;
            timer += Time.deltaTime;

            if (timer >= SHOT_PERIOD)
            {
                // The target is fetched again for every shot, so a change of target mid-burst
                // redirects the remaining shots.
                target = ship.GetTargetMonster();

                timer = 0;

                if (target == null || target.IsDead())
                {
                    // A missing or dead target zeroes the count, which ends the burst in this same
                    // frame.
                    remainShotCount = 0;
                }
                else
                {
                    Debug.Log("Fire~" + remainShotCount);
                    ship.Attack(target, (int)(ship.prop.APTotal * 0.3f));
                    --remainShotCount;
                }
            }
        }

        // After the fifth shot, about 0.5 seconds in, the component removes itself.
        if(remainShotCount <= 0)
        {
            CleanUp();
        }


    }



    private void CleanUp()
    {
        Destroy(this);
    }


    public bool apply(ShipT9 ship)
    {
        this.ship = ship;

        if (ship.GetTarget () == null) {
            Destroy (this);
            return false;
        }

        if (Vector3.Distance (this.transform.position, ship.GetTarget ().transform.position) > ship.prop.AttackRange) {
            ship.MoveTo (ship.GetTarget ().transform.position, ShipMovementTactic.ATTACK_MOVE);
            Destroy (this);
            return false;
        }

        remainShotCount = SHOT_COUNT;
        running = true;

        return true;
    }
}
