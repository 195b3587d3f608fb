/*
 * Adds nothing to MenuBaseDirector; all its behaviour is inherited.
 */
using UnityEngine;

public class PauseMenuDirector : MenuBaseDirector 
{
}
