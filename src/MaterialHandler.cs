/*
 * Callback signature that takes a single Unity Material and returns nothing.
 */
using UnityEngine;

public delegate void MaterialHandler (Material material);
