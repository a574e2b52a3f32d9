using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class RemoveFoodTrigger : MonoBehaviour
{

    public Queue<GameObject> removeQueue = new Queue<GameObject>();

    private void Start()
    {

    }

    private void Update()
    {
        while (removeQueue.Count > 0)
        {
            var food = removeQueue.Dequeue();
            if (food != null)
            {
                // The same object can be queued several times. One destroyed in an earlier frame
                // compares equal to null and is skipped.
                UnityEngine.Object.Destroy(food);
            }
        }
    }

    /// <summary>
    /// Enter, stay and exit all queue the object, so food is caught whichever callback fires.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        RemoveFood(other.gameObject);
    }

    private void OnTriggerStay(Collider other)
    {
        RemoveFood(other.gameObject);
    }

    private void OnTriggerExit(Collider other)
    {
        RemoveFood(other.gameObject);
    }

    public void RemoveFood(GameObject food)
    {
        if (PlayerController.IsStandingFoodLayer(food.layer) ||
            PlayerController.IsFallingFoodLayer(food.layer))
        {
            // We need to queue removal because trigger exit can happen right as food spawns
            // Thus destroying it before the food's trigger is fully initialized (causes potential nullrefs)
            removeQueue.Enqueue(food);
        }
    }
}
