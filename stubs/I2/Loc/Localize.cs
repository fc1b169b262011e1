// Stand-in for the I2 localisation plug-in (I2.Loc): keeps the term and shows it in the Text on its object; no translations are here.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; set; } = "English";
    }

    public class Localize : MonoBehaviour
    {
        public string Term;

        public void SetTerm(string primary)
        {
            Term = primary;
            Text text = GetComponent<Text>();
            if (text != null) text.text = primary;
        }
    }
}
