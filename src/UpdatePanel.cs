using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// New version notice (prefabs/ui/Update): shows the notes and opens the download page on click.
/// </summary>
public class UpdatePanel : MonoBehaviour
{
    public Text content;
    public Button btnUpdate;

    private string _url;

    void Start()
    {
        btnUpdate.onClick.AddListener(() =>
            {
                Application.OpenURL(_url);
            });
    }

    public void setContent(string text)
    {
        content.text = text;
    }

    public void setUrl(string url)
    {
        _url = url;
    }
}
