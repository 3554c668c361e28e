/*
 * Lists eight node kinds numbered 0 to 7, with Count equal to 8.
 */
using UnityEngine;

public enum DummyNodeTypes
{
        ds_head,
        ds_chest,
        ds_hand_l,
        ds_hand_r,
        ds_weapon_l,
        ds_weapon_r,
        ds_weapon,
        ds_root,

        Count
};
