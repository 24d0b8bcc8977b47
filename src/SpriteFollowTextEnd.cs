using UnityEngine;
using TMPro;

/// <summary>
/// Runs in edit mode too, so placement shows in the editor.
/// </summary>
[ExecuteAlways]
public class SpriteFollowTextEnd : MonoBehaviour
{
    public TextMeshProUGUI textField;
    public RectTransform spriteTransform;
    public float offset = 10f;

    void Update()
    {
        if (textField == null || spriteTransform == null)
            return;

        // Обновляем геометрию текста
        textField.ForceMeshUpdate();

        // Получаем предпочтительную ширину текста
        float textWidth = textField.preferredWidth;

        // Получаем позицию текстового поля
        Vector3 pos = textField.GetComponent<RectTransform>().localPosition;

        // Смещаем позицию на длину текста + отступ
        pos.x += textWidth + offset;

        // Устанавливаем новую позицию для спрайта
        spriteTransform.localPosition = pos;
    }
}
