/*
 * Empty view for the money page; its behaviour comes from PersonalNextView.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyView : PersonalNextView
{

}
