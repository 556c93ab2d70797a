/*
 * Declares a StepDialog subclass that adds no members of its own.
 */
using UnityEngine;

public class Blank_Dialog : StepDialog {



}
