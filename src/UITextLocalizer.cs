/*
 * Each time the object is enabled, puts the current language's string for id into its Text; call
 * RefreshText after changing id.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UITextLocalizer : MonoBehaviour
{
    [SerializeField] string _id;
    Text txt { get { return GetComponent<Text>(); } }

    public string id { get { return _id; } set { _id = value; } }

    private void OnEnable()
    {
        RefreshText();
    }

    public virtual void RefreshText()
    {
        txt.text = StringTableManager.inst.GetCurrentLanguageString(id);
    }
}
