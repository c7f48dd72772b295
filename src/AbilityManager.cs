/*
 * Runs two player abilities, an x-ray view and a bomb throw, against one shared energy pool that
 * refills over time and is shown on a scrollbar. Start reads upgrade levels from PlayerPrefs to
 * set costs, cooldowns, capacity and refill rate, and hides an ability's button when its energy
 * level is 0. Update ticks both cooldowns, drains energy while x-ray is in use and refills it
 * otherwise. XRay and ThrowBomb are the public entry points; x-ray fades renderers under
 * objectsToInfluence through SetXRay.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class that handles ability state and cooldowns
/// </summary>
public class AbilityManager : MonoBehaviour
{
    /// <summary>
    /// Each ability goes from available to inUse or straight to cooldown, then back to available
    /// when its timer runs out; the bomb never enters inUse.
    /// </summary>
    public enum AbilityState {
        available,
        inUse,
        cooldown
    }
    public Transform objectsToInfluence;
    //Buttons to make abilities
    public Button xRayButton;
    public Button throwBombButton;
    public Scrollbar energyBar;

    private AbilityState xRayState = AbilityState.available;
    private float xRayCurrentCooldown;
    private AbilityState TBState = AbilityState.available;
    private float TBCurrentCooldown;
    private float testTimer;

    /// <summary>
    /// energy is the capacity and currentEnergy the live amount, which the clamp in Update keeps
    /// within 0..energy.
    /// </summary>
    private float energy = 100;
    private float energyRegeneration = 1;
    private float currentEnergy = 100;
    private float xRayEnergyUse = 20;
    private float xRayCooldown = 20;
    private float TBEnergyUse = 50;
    private float TBCooldown = 5;

    // Use this for initialization
    void Start()
    {        
        // PlayerPrefs.GetInt returns 0 for an unset key, so an ability never upgraded counts as
        // level 0 and its button is hidden. Level 3 gives an x-ray drain of 20 - 2 = 18 energy per
        // second.
        int level = PlayerPrefs.GetInt("Abilities.XRay.EnergyLevel");
        if (level == 0)
        {
            xRayButton.gameObject.SetActive(false);
        }
        else
        {
            xRayEnergyUse = 20 - (level - 1);
        }

        level = PlayerPrefs.GetInt("Abilities.XRay.CooldownLevel");
        if (level != 0)
        {
            xRayCooldown = 20 - (level - 1);
        }

        level = PlayerPrefs.GetInt("Abilities.TB.EnergyLevel");
        if (level == 0)
        {
            throwBombButton.gameObject.SetActive(false);
        }
        else
        {
            // Level 4 costs 50 - 2 * 3 = 44 energy per bomb.
            TBEnergyUse = 50 - (2 * (level - 1));
        }

        level = PlayerPrefs.GetInt("Abilities.TB.CooldownLevel");
        if (level != 0)
        {
            // Level 6 gives a cooldown of 5 - 0.2 * 5 = 4 seconds.
            TBCooldown = 5 - (0.2f * (level - 1));
        }

        level = PlayerPrefs.GetInt("Abilities.Energy.CapacityLevel");
        // Capacity and refill apply even at level 0, which gives the field defaults: capacity
        // level 2 gives 120 energy, refill level 5 gives 1 + 2 = 3 per second.
        energy = 100 + (10 * level);
        level = PlayerPrefs.GetInt("Abilities.Energy.RegenerationLevel");
        energyRegeneration = 1 + (0.4f * level);
        currentEnergy = energy;

        
        
    }

    // Update is called once per frame
    void Update()
    {
        testTimer += Time.deltaTime;
        if (xRayCurrentCooldown > 0)
        {            
            // Reaching zero or below returns the ability to available; the counter is only
            // decremented while positive.
            xRayCurrentCooldown -= Time.deltaTime;
            if (xRayCurrentCooldown <= 0)
            {
                xRayState = AbilityState.available;
            }
        }
        if (TBCurrentCooldown > 0)
        {
            TBCurrentCooldown -= Time.deltaTime;
            if (TBCurrentCooldown <= 0)
            {
                TBState = AbilityState.available;
            }
        }

        //Energy
        if (xRayState == AbilityState.inUse)
        {
            // Drain is per second, so a cost of 20 empties 100 energy in 5 seconds; running dry
            // forces the same cooldown as switching off by hand.
            currentEnergy -= Time.deltaTime * xRayEnergyUse;
            if (currentEnergy <= 0)
            {
                xRayState = AbilityState.cooldown;
                xRayCurrentCooldown = xRayCooldown;
                SetXRay(false);
            }
        }
        else
        {
            // Energy refills whenever x-ray is not in use, including during cooldowns and after a
            // bomb.
            currentEnergy += Time.deltaTime * energyRegeneration;
        }
        currentEnergy = Mathf.Clamp(currentEnergy, 0, energy);
        // Scrollbar size is the fraction full: 60 of 120 shows 0.5.
        this.energyBar.size = currentEnergy / energy;
        
    }

    public void ThrowBomb()
    {
        // Both checks must pass; a failed throw leaves energy and cooldown unchanged.
        if (TBState == AbilityState.available && currentEnergy >= TBEnergyUse)
        {
            currentEnergy -= TBEnergyUse;
            TBCurrentCooldown = TBCooldown;
            TBState = AbilityState.cooldown;
            Debug.Log("Bomb should be throwed");
            RaycastHit hit;
            // Does the ray intersect any objects
            if (Physics.Raycast(this.transform.position, this.transform.TransformDirection(Vector3.forward), out hit))
            {
                // Only a target within 1 unit straight ahead gets ThrowBomb with the forward
                // direction; DontRequireReceiver avoids an error when it has no such method.
                if (hit.distance <= 1)
                {
                    hit.transform.SendMessage("ThrowBomb", this.transform.TransformDirection(Vector3.forward), SendMessageOptions.DontRequireReceiver);
                }
            }            
        }
    }
    
    public void XRay()
    {
        if (xRayState == AbilityState.available)
        {           
            // Energy is checked only when switching on; drain then continues until switched off or
            // empty. A call during cooldown does nothing.
            if (currentEnergy >= xRayEnergyUse)
            {
                xRayState = AbilityState.inUse;
                SetXRay(true);
                testTimer = 0;
            }
        }
        else if (xRayState == AbilityState.inUse)
        {
            xRayState = AbilityState.cooldown;
            xRayCurrentCooldown = xRayCooldown;
            SetXRay(false);
        }
    }
    private void SetXRay(bool flag)
    {
        // Walks the direct children of objectsToInfluence, skipping one named Coins, and sets the
        // material alpha of each of their children; every grandchild needs a Renderer. 0.15 fades
        // them while x-ray is on, 1 restores them.
        foreach (Transform obj in objectsToInfluence)
        {   if (obj.gameObject.name != "Coins")
            {
                foreach (Transform child in obj)
                {
                    if (flag)
                    {
                        Color color = child.GetComponent<Renderer>().material.color;
                        color.a = 0.15F;
                        child.GetComponent<Renderer>().material.color = color;
                    }
                    else
                    {
                        Color color = child.GetComponent<Renderer>().material.color;
                        color.a = 1;
                        child.GetComponent<Renderer>().material.color = color;
                    }
                }
            }
            
        }
    }
}
