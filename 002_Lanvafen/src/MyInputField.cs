/*
 * Subclasses InputField without adding members, so it behaves as InputField.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyInputField : InputField
{
}
