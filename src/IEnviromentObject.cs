/*
 * Contract for world objects that can be destroyed or damaged, with or without a damage type, a
 * source and a hit point.
 */
using UnityEngine;
using GameItems;

interface IEnviromentObject
{
    bool Destroy();

    void GetDamage(int damage, DamageType damageType, Transform sender, Vector3 hitPoint);
    void GetDamage(int damage, DamageType damageType, Transform sender);
    void GetDamage(int damage);
}
