/*
 * Holds one shared list of tree objects.
 */
using System.Collections.Generic;
using GALMEZA.Patterns;
using UnityEngine;

public class TreeManager : Singleton<TreeManager>
{
	public List<GameObject> trees;
}
