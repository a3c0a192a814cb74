/*
 * Declares a type that takes all of its behaviour from BMRecycler and adds no members of its own.
 */
using UnityEngine;

public class IcelBall : BMRecycler
{

}
