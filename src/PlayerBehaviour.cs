/*
 * Holds the player's timed buffs as remaining seconds with one UI icon each, and reacts to trigger
 * contacts by tag: the exit completes the level, traps and enemies end the game, coins are counted
 * and buff pickups start or extend a buff. Starting or expiring a buff switches the matching
 * BombeeController effect: blowUp through SetBlowUp, goldUp through SetSuperBomb, speedUp by
 * scaling moveSpeed. Invincible has no effect of its own; its presence in the dictionary blocks
 * enemy deaths and Blow.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

//Additional file to describe CHARACTER BEHAVIOUR
public class PlayerBehaviour : MonoBehaviour
{
    public LevelManager levelManager;
    /// <summary>
    /// Applied when a speed buff starts and divided out on expiry: 0.25 becomes 0.425 and back to
    /// 0.25. Changing it while the buff runs breaks that round trip.
    /// </summary>
    public float speedMultiplier = 1.7f;
    /// <summary>
    /// Remaining seconds per active buff; a key exists only while the buff runs.
    /// </summary>
    private Dictionary<Buff.AvailableBuff, float> buffs = new Dictionary<Buff.AvailableBuff, float>();
    private Dictionary<Buff.AvailableBuff, RectTransform> icons = new Dictionary<Buff.AvailableBuff, RectTransform>();
    //UI
    public RectTransform speedUpIcon;
    public RectTransform boomUpIcon;
    public RectTransform goldUpIcon;
    public RectTransform invincibleIcon;


    // Use this for initialization
    void Start()
    {
        // A buff type without an entry here fails the icon lookups in Update and OnTriggerEnter.
        icons.Add(Buff.AvailableBuff.blowUp, boomUpIcon);
        icons.Add(Buff.AvailableBuff.goldUp, goldUpIcon);
        icons.Add(Buff.AvailableBuff.Invincible, invincibleIcon);
        icons.Add(Buff.AvailableBuff.speedUp, speedUpIcon);        
    }

    // Update is called once per frame
    void Update()
    {
        try
        {
            // Keys are copied because Remove inside the loop would break enumeration of the
            // dictionary itself.
            List<Buff.AvailableBuff> iterator = buffs.Keys.ToList<Buff.AvailableBuff>();
            foreach (Buff.AvailableBuff elem in iterator)
            {
                buffs[elem] -= Time.deltaTime;
                RectTransform icon = icons[elem];
                foreach(Transform child in icon)
                {
                    if (child.name == "Text")
                    {
                        UnityEngine.UI.Text text = child.gameObject.GetComponent<UnityEngine.UI.Text>();
                        // 4.26 seconds shows as 4.3.
                        text.text = string.Format("{0:0.0}", buffs[elem]);
                    }
                }
                // Expiry undoes what ApplyBuff did; Invincible just leaves the dictionary.
                if (buffs[elem] <= 0)
                {
                    buffs.Remove(elem);
                    icons[elem].gameObject.SetActive(false);
                    if (elem == Buff.AvailableBuff.blowUp)
                    {
                        BombeeController bComp = GetComponent<BombeeController>();
                        bComp.SetBlowUp(false); // Turn off Boom Up effect
                    }
                    if (elem == Buff.AvailableBuff.goldUp)
                    {
                        BombeeController bComp = gameObject.GetComponent<BombeeController>();
                        bComp.SetSuperBomb(false); // Turn off Super Bomb effect
                    }
                    if (elem == Buff.AvailableBuff.speedUp)
                    {
                        BombeeController bComp = gameObject.GetComponent<BombeeController>();
                        bComp.moveSpeed /= speedMultiplier;                        
                    }
                }
            }
        }
        catch(System.Exception e)
        {
            // An exception ends this frame's loop, so the remaining buffs are not ticked until the
            // next frame.
            Debug.Log(e);
        }
        
        
               
    }
    void OnTriggerEnter(Collider other)
    {
        //Check if the player has reached the exit:
        if (other.transform.tag == "Level exit")
        {
            levelManager.CompleteLevel();
        }
        //Check if a trap has hit the player:
        if (other.transform.tag == "Trap")
        {
            //Call for GameOver
            levelManager.GameOver();
        }
        //Check if enemy has hitted the player:
        if (other.transform.tag == "Enemy" && !buffs.ContainsKey(Buff.AvailableBuff.Invincible))
        {
            //Call for GameOver
            levelManager.GameOver();
        }
        if (other.transform.tag == "Coin")
        {
            levelManager.CoinGained();
            Destroy(other.gameObject);
        }
        if (other.transform.tag == "Buff")
        {
            
            levelManager.soundManager.PlaySound(0);
            Buff buffParametres = other.gameObject.GetComponent<Buff>();            

            // The icon is chosen by the pickup's buff type, so the buff object needs a Buff
            // component.
            Transform icon = icons[buffParametres.buffName];

            icon.gameObject.SetActive(true);            
            foreach(Transform child in icon){
                if (child.name == "Text") {
                    UnityEngine.UI.Text text = child.gameObject.GetComponent<UnityEngine.UI.Text>();
                    // Shows the pickup's own time even when it extends a running buff; Update
                    // writes the summed remaining time next frame.
                    text.text = string.Format("{0:0.0}", buffParametres.buffApplicationTime);
                }
            }

            ApplyBuff(buffParametres.buffName, buffParametres.buffApplicationTime);
            Destroy(other.gameObject);
        }
    }
    void Blow()
    {
        //If player doesn't have effect - die, else don't
        if (!buffs.ContainsKey(Buff.AvailableBuff.Invincible))
        {
            //Call for GameOver
            levelManager.GameOver();
        }
    }
    /// <summary>
    /// A repeated pickup adds time, 5 remaining plus 10 giving 15, and returns before the effect
    /// code, so the speed multiplier is never applied twice.
    /// </summary>
    public void ApplyBuff(Buff.AvailableBuff buffName, float time)
    {
        //Check
        if (buffs.ContainsKey(buffName))
        {
            buffs[buffName] += time;
            return;
        }
        //Apply new buff
        buffs.Add(buffName, time);
        
        //Check for a Boom Up buff
        if (buffName == Buff.AvailableBuff.blowUp)
        {
            BombeeController bComp = GetComponent<BombeeController>();
            bComp.SetBlowUp(true);        
        }
        if (buffName == Buff.AvailableBuff.speedUp)
        {
            BombeeController bComp = gameObject.GetComponent<BombeeController>();
            bComp.moveSpeed *= speedMultiplier;
        }
        //Check for a Super Bomb buff
        if (buffName == Buff.AvailableBuff.goldUp)
        {
            BombeeController bComp = gameObject.GetComponent<BombeeController>();
            bComp.SetSuperBomb(true); // Turn on Super Bomb effect
        }
    }
}
