/*
 * A temporary shield. apply stores a duration and HP, writes the HP to the ship with SetShieldHP,
 * listens for the ship's Hit skill events and spawns a shield effect that scales up from zero over
 * 0.2 seconds. Each Hit event lowers the local shield HP. When that reaches zero, or when the
 * timer runs out, CleanUp unsubscribes and destroys the effect and the component.
 */
using UnityEngine;
using CustomMethods;

public class SkillShield : MonoBehaviour
{
    private ShipT9 ship;
    private GameObject shield;

    // HP
    private int shieldHP;

    private float timer;

    private bool running;
    // Use this for initialization
    void Start()
    {
        

    }

    // Update is called once per frame
    void Update()
    {
        // Nothing happens until apply has run with a live ship.
        if(!running)
        {
            return;
        }

        timer -= Time.deltaTime;

        if(timer <= 0)
        {
            // On expiry, the leftover local HP is taken off the ship's shield value. For example,
            // ship value 600 with 250 left locally gives 350.
            ship.SetShieldHP(ship.GetShieldHP() - shieldHP);
            CleanUp();
        }
    }

    public void apply(ShipT9 ship, float timer, int shieldHP)
    {
        this.ship = ship;
        this.timer = timer;

        if (ship)
        {
            ship.OnSkillEvent += OnSkillEvent;

            running = true;

            shield = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "Shield");
            shield.layer = LayerMask.NameToLayer("NonCollision");
            shield.tag = "Ship";
            this.Attach(shield);

            this.shieldHP = shieldHP;
            // This overwrites the ship's shield HP rather than adding to it.
            ship.SetShieldHP(this.shieldHP);

            // Saves the prefab's scale, then tweens from zero back up to it over 0.2 seconds.
            Vector3 tempScale = shield.transform.localScale;
            shield.transform.localScale = Vector3.zero;
            iTween.ScaleTo(shield.gameObject, tempScale, 0.2f);
        }
    }

    private void OnSkillEvent(SkillEventType type, object[] values)
    {
        switch (type)
        {
            case SkillEventType.Hit:
                // The Hit event's first value must be a boxed int; any other type would make this
                // cast throw.
                OnHit((int)values[0]);
                break;
        }
    }

    private void CleanUp()
    {
        timer = 0;
        if (ship)
        {
            ship.OnSkillEvent -= OnSkillEvent;
        }
        Destroy(shield);
        Destroy(this);
    }

    private void OnHit(int damage)
    {
        Debug.Log("Shield Damaged " + damage + " hp : " + shieldHP + " after : " + (shieldHP - damage));
        shieldHP -= damage;

        // A shield broken by damage is clamped to 0 and removed. The ship's shield value is not
        // written on this path.
        if(shieldHP <= 0)
        {
            shieldHP = 0;
            CleanUp();
        }
    }

}
