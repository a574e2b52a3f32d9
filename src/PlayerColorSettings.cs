using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the player's saved colour index and the leftover colours handed to enemies. On MasterScene
/// it also handles swipes that change the colour.
/// </summary>
public class PlayerColorSettings : MonoBehaviour
{
    // Colors
    public Color selected = Color.magenta;
    public List<Color> choices = new List<Color>();

    // Selection
    public int selectedID = 0;
    public List<Color> remaining = new List<Color>();

    // Enemies
    public int startEnemyID = 0;
    public int enemyCount = 0;

    // Variables for color change
    public bool enableSwipeColorChange = false;
    private Vector3 fp;
    private Vector3 lp;
    private float dragDistance;

    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.HasKey("color"))
        {
            // The saved index is used directly, so it must stay below choices.Count.
            selectedID = PlayerPrefs.GetInt("color");
            selected = choices[selectedID];
            updateRemaining();
        }
        else
        {
            // With no saved colour this moves one step past selectedID and saves the result. With
            // the default 0, that picks choices[1].
            SelectNext();
        }

        if (SceneManager.GetActiveScene().name.Equals("MasterScene"))
        {
            enableSwipeColorChange = true;
            // Integer arithmetic truncates, so a 1920-pixel-high screen gives 288.
            dragDistance = Screen.height * 15 / 100; //dragDistance is 15% height of the screen
        }
    }

    public void SelectNext()
    {
        // choices must not be empty, because modulo by zero throws.
        selectedID = (selectedID + 1) % choices.Count;
        selected = choices[selectedID];

        PlayerPrefs.SetInt("color", selectedID);
        updateRemaining();
    }

    public void updateRemaining()
    {
        // Update Player's color on the mainscene
        if (SceneManager.GetActiveScene().name.Equals("MasterScene"))
        {
            // Only MasterScene is expected to hold the PlayerObject whose projector shows the
            // colour.
            GameObject.Find("PlayerObject").GetComponentInChildren<Projector>().material.color = selected;
           
        }

        // Holds every colour except the selected one, in order. With five choices and 2 selected,
        // it holds indexes 0, 1, 3 and 4.
        remaining.Clear();
        for (int i = 0; i < choices.Count; i++)
        {
            if (i == selectedID)
            {
                continue;
            }
            remaining.Add(choices[i]);
        }
    }

    public void SelectPrev()
    {
        // Going below 0 wraps to the last colour.
        selectedID = selectedID - 1;
        if (selectedID < 0)
        {
            selectedID = choices.Count - 1;
        }

        selected = choices[selectedID];
        PlayerPrefs.SetInt("color", selectedID);
        updateRemaining();
    }

    public Color RandomNext(int playerID)
    {
        // playerID indexes remaining, so it must be below choices.Count - 1.
        return remaining[playerID];
    }

    // Update is called once per frame
    void Update()
    {
        if (!enableSwipeColorChange)
        {
            return;
        }

        // Touches with more than one finger are ignored. fp and lp carry over between frames.
        if (Input.touchCount == 1)
        { // user is touching the screen with a single touch
            Touch touch = Input.GetTouch(0); // get the touch
            if (touch.phase == TouchPhase.Began) //check for the first touch
            {
                fp = touch.position;
                lp = touch.position;
            }
            else if (touch.phase == TouchPhase.Moved) // update the last position based on where they moved
            {
                lp = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended) //check if the finger is removed from the screen
            {
                // A drag past the threshold on either axis counts, but only a mostly horizontal
                // one changes the colour. A vertical drag does nothing.
                lp = touch.position;  //last touch position

                //Check if drag distance is greater than 15% of the screen height
                if (Mathf.Abs(lp.x - fp.x) > dragDistance || Mathf.Abs(lp.y - fp.y) > dragDistance)
                {//It's a drag
                 //check if the drag is vertical or horizontal
                    if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y - fp.y))
                    { //If the horizontal movement is greater than the vertical movement...
                        if ((lp.x > fp.x))  //If the movement was to the right)
                        { //Right swipe
                            Debug.Log("Right Swipe");
                            SelectNext();
                        }
                        else
                        {   //Left swipe
                            Debug.Log("Left Swipe");
                            SelectPrev();
                        }
                    }
                }
                else
                {   //It's a tap as the drag distance is less than 15% of the screen height
                    Debug.Log("Tap");
                }
            }
        }
    }
}
