/*
 * A StepDialog that adds no behaviour of its own to the base.
 */
using UnityEngine;

public class Map_Dialog : StepDialog
{
}
