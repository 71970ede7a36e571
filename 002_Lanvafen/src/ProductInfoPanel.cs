/*
 * Finds the price, rate and commission child controls, listens for edits to price and rate, and
 * groups the option bar's toggle buttons. Each valid edit shows price × rate / 100 with a yuan
 * suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductInfoPanel : MonoBehaviour
{
    InputField price;
    InputField rate;
    Text commission;
	// Use this for initialization
	void Start ()
    {
        price = transform.Find("ProductPriceInputField").GetComponent<InputField>();
        rate = transform.Find("CommissionRate").GetComponent<InputField>();
        commission = transform.Find("Commission").GetComponent<Text>();
        price.onValueChanged.AddListener(OnPriceChanged);
        rate.onValueChanged.AddListener(OnRateChanged);
        ToggleButton[] btns = transform.Find("ProductOptionBar").GetComponentsInChildren<ToggleButton>();
        MyToggleGroup grp = new MyToggleGroup(btns);
    }
    void OnPriceChanged(string value)
    {
        if (string.IsNullOrEmpty(value))
            return;
        float p = 0;
        float r = 0;
        // Unparsable text or a trailing space removes just the last character, so "12a" becomes
        // "12", and commission keeps its old value.
        if (!float.TryParse(value,out p)||value[value.Length-1] == ' ')
        {
            price.text = value.Substring(0, value.Length - 1);
            return;
        }
        // An empty or unparsable rate leaves r at 0, so commission shows 0元.
        float.TryParse(rate.text, out r);
        commission.text = ((double)(p * r / 100))+"元";
    }
    void OnRateChanged(string value)
    {
        if (string.IsNullOrEmpty(value))
            return;
        float p = 0;
        float r = 0;
        if (!float.TryParse(value, out r) || value[value.Length - 1] == ' ')
        {
            rate.text = value.Substring(0, value.Length - 1);
            return;
        }
        // A rate over 100 is refused the same way, so typing "101" trims back to "10".
        if (r > 100)
        {
            rate.text = value.Substring(0, value.Length - 1);
            return;
        }
        float.TryParse(price.text, out p);
        // Price 200 and rate 5 give 200 * 5 / 100 = 10元.
        commission.text = ((double)(p * r / 100))+"元";
    }
}
