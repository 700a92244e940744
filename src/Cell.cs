/*
 * Represents one board slot. BlockLayer sets CanEat on slots of full lines, then hides the slot
 * and calls Eat, which plays the clearing effect on a separate copy.
 */
using UnityEngine;
using BaPK;
public class Cell : MonoBehaviour
{
    

    /// <summary>
    /// Set by BlockLayer.CheckEat on slots in full lines, cleared again by EatCells.
    /// </summary>
    public bool CanEat { get; set; }
    public void setDrawable(Sprite sprite)
    {
        this.gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    public void Eat()
    {
        // The board slot itself is only hidden and reused, so a copy loaded from Resources takes
        // its place and sprite, spins for 0.5 s, shrinks to nothing for 0.5 s, then destroys
        // itself.
        GameObject cellObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Cell"));
        cellObject.transform.position = transform.position;
        cellObject.GetComponent<SpriteRenderer>().sprite = this.gameObject.GetComponent<SpriteRenderer>().sprite;
        cellObject.AddComponent<Actor>().addAction(
            new ActionSequence(
                new ActionRotateTo(360, 0.5f, Interpolation.bounce),
                new ActionScaleTo(0, 0, 0.5f, Interpolation.swing),
                new ActionRunnable(delegate()
                {
                    Destroy(cellObject);
                })
            ));
    }
}
