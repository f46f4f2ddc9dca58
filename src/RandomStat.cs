/*
 * Runs a weighted slot-machine roll. GetRandomStat picks an ability by weighted random choice from
 * the inspector list and returns its name. It then starts StartScrollingText, which slides sprite
 * images down over statImage and lands on the chosen ability's sprite. Enemy rolls swap the frame
 * sprite, disable its animator, turn "Kill" into the first item, and leave the last item out of
 * the random scrolling sprites. coroutineFinished stops a second scroll from running while one is
 * active. Player rolls that land on Buff or Heal finish with a two-second win animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RandomStat : MonoBehaviour
{
    [System.Serializable]
    public class NewDict
    {
        /// <summary>
        /// Read directly by both the weighted draw and the scroll. Index 0 also serves as the
        /// enemy's replacement for "Kill".
        /// </summary>
        [SerializeField] public NewItem[] thisDictItems;

        
    }
    [System.Serializable]
    public class NewItem
    {
        [SerializeField] public string ability;
        /// <summary>
        /// A relative weight that need not sum to 1. With weights 1 and 3, the second item is
        /// chosen three times in four.
        /// </summary>
        [SerializeField] public float probability;

        [SerializeField] public Sprite sprite;

    }


    public Image scrollingPrefab;


    public Image statImage;
    public Image frameImage;
    public Sprite normalFrame;
    public Sprite enemyFrame;

    public Animator frameAnimator;

    [SerializeField] private NewDict items;

    void Start()
    {
        // The guard must be true before the first roll, or StartScrollingText would exit without
        // scrolling.
        coroutineFinished = true;

        for(int i=0; i <=2000; i++)
        {
            print(items.thisDictItems[0]);
        }
        NewItem item = new NewItem();
        item.ability = "Mach mal Duolingo";
        item.probability = 0.0f;

        NewItem item2 = new NewItem();
        item2.ability = "A";
        item2.probability = 0.0f;
        GetRandomStat();
    }

    /// <summary>
    /// Sums all weights, draws a value in [0, total], and walks a running sum; the first item whose
    /// running sum reaches the draw wins. For example, weights 2, 1, 1 give a total of 4, and a
    /// draw of 2.5 passes 2 and stops at 3, the second item. An empty list gives a total of 0, no
    /// loop passes, and a null return.
    /// </summary>
    public string GetRandomStat(bool enemy = false)
    {
        // Resets the frame animator to its idle state so a previous win animation does not carry
        // into the new roll.
        frameAnimator.GetComponent<Animator>().Play("New State");

        if (enemy == true)
        {
            frameAnimator.GetComponent<Animator>().enabled = false;
            frameImage.sprite = enemyFrame;
            print("j");
        }
        else
        {
            frameImage.sprite = normalFrame;
            frameAnimator.GetComponent<Animator>().enabled = true;
        }
        float totalProbability = 0.0f;
        List<NewItem> possibleAbilities = new List<NewItem>();

    
        foreach (NewItem thisItem in items.thisDictItems)
        {
            
            totalProbability += thisItem.probability;
        
        }

            float randomValue = Random.Range(0f, totalProbability);
            float currentProbability = 0.0f;

            foreach (NewItem thisItem in items.thisDictItems)
            {
                currentProbability += thisItem.probability;

                if (randomValue <= currentProbability)
                {
                    NewItem toScroll = thisItem;
                    // Enemy rolls never return "Kill": it is replaced by the first list item, and
                    // that item's sprite is scrolled.
                    if (enemy == true && thisItem.ability == "Kill")
                    {
                        toScroll = items.thisDictItems[0];
                    }
                    if(enemy == false)
                {
                    StartCoroutine(StartScrollingText(30, toScroll));
                }
                else
                {
                    // A decrease of 1 removes the last list item from the random filler sprites
                    // and skips the win animation at the end.
                    StartCoroutine(StartScrollingText(30, toScroll, 1));
                }
                    // The ability is returned at once, before the animation runs, and even if the
                    // scroll exits because another is still in progress.
                    return toScroll.ability;
                }
            }
            
        return null;
    }

    private IEnumerator StartScrollingText(float count, NewItem selectedAbility, int decrease = 0)
    {
        // If a scroll is already running, this one ends without animating anything.
        if(coroutineFinished == false)
        {
            yield break;
        }

        coroutineFinished = false;
        Image SpinImage2 = null;
        Image SpinImage = null;


            // The loop makes count + 2 passes; with count 30 that is 32 image slides.
            for (int i = 0; i <= count + 1; i++)
        {



            // On the first pass, two images are created 200 and 400 units above statImage's
            // centre, each with a random filler sprite.
            if (SpinImage == null)
            {
                SpinImage = Instantiate(scrollingPrefab, statImage.transform.position, Quaternion.identity);
                SpinImage.transform.parent = statImage.transform;
                SpinImage.transform.localPosition = new Vector2(0, 200);

                int randomStart = Random.Range(0, items.thisDictItems.Length - decrease);
                SpinImage.sprite = items.thisDictItems[randomStart].sprite;
         
            }

            if (SpinImage2 == null)
            {
                SpinImage2 = Instantiate(scrollingPrefab, statImage.transform.position, Quaternion.identity);
                SpinImage2.transform.parent = statImage.transform;
                SpinImage2.transform.localPosition = new Vector2(0, 400);

                int randomStart2 = Random.Range(0, items.thisDictItems.Length - decrease);
                SpinImage2.sprite = items.thisDictItems[randomStart2].sprite;
            
            
            }

            // Above count − 5, the speed is count² / (i+1)^1.9, clamped to 50..200. From count − 5
            // on, a gentler, unclamped curve takes over. At i = count − 5 both branches run and
            // the second wins. With count 30: i = 0 gives 900 → 200, i = 25 gives about 8, and i =
            // 31 gives about 6 units per frame.
            float speed = 0.0f;
            if(i <= count-5)
            {
                speed = Mathf.Pow(count, 2) / Mathf.Pow(i+1, 1.9f);
                speed = Mathf.Clamp(speed, 50, 200);
            }
            if (i >= count-5)
            {
                speed = Mathf.Pow(count, 2) / Mathf.Pow(i + 1, 1.45f);
            }
            print(speed.ToString() + " " + i.ToString());
            // Both images move down by speed each frame, not scaled by time, until the lower one
            // passes −200.
            while (SpinImage.transform.localPosition.y >= -200)
                {
                    SpinImage.transform.localPosition = new Vector2(0, SpinImage.transform.localPosition.y - speed );
                
                    SpinImage2.transform.localPosition = new Vector2(0,SpinImage2.transform.localPosition.y - speed );
                    yield return new WaitForEndOfFrame();

                }
            
            // Recycles the images: the lower one is destroyed, the upper one becomes the lower,
            // and a new image is spawned 200 above it.
            Destroy(SpinImage.gameObject);
            SpinImage = SpinImage2;
            SpinImage2 = Instantiate(scrollingPrefab, statImage.transform.position, Quaternion.identity);
            SpinImage2.transform.parent = statImage.transform;
            SpinImage2.transform.localPosition = new Vector2(0, SpinImage.transform.localPosition.y + 200);
            // The image spawned on pass count carries the chosen sprite. One more slide of about
            // 200 units then leaves it near local y 0 when the loop ends.
            if (i != count)
            {
                int randomStart2 = Random.Range(0, items.thisDictItems.Length - decrease);
                SpinImage2.sprite = items.thisDictItems[randomStart2].sprite;
            }else
            {
                SpinImage2.sprite = selectedAbility.sprite;
            }
          }
        // Clears the guard so the next roll can scroll again.
        while(coroutineFinished == false)
        {
            coroutineFinished = true;
        }
        // Only player rolls reach this check. Buff or Heal plays the win animation for two
        // seconds, then restores the idle state and the normal frame.
        if(decrease != 1)
        {
            if(selectedAbility.ability == "Buff" || selectedAbility.ability == "Heal")
            {
                frameAnimator.GetComponent<Animator>().Play("ScrollingScreenWin");

                yield return new WaitForEndOfFrame();

                yield return new WaitForSeconds(2);

                frameAnimator.GetComponent<Animator>().Play("New State");

                frameImage.sprite = normalFrame;
            }
        }
        yield return null;
}
 /// <summary>
 /// A shared, public guard. It is true when no scroll is running, set false for the whole scroll,
 /// and set back before the win animation.
 /// </summary>
 public bool coroutineFinished = true;
}
