/*
 * Three named stages, start, gui and update, which take the default values 0, 1 and 2.
 */
using UnityEngine;

public enum TestType
{
    start,
    gui,
    update
}
