/*
 * Holds an integer objectType, a string ID and two public data fields on a scene object, with no
 * behavior of its own.
 */
using UnityEngine;

public class EnemyObjectID : MonoBehaviour
{
    public int objectType {get; set;}

    public string ID { get; set; }

    public CardData cd;
    public RuneData rd;
}
