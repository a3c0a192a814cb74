/*
 * Adds nothing of its own; all behaviour comes from BMRecycler.
 */
using UnityEngine;

public class DrawLine : BMRecycler {
}
