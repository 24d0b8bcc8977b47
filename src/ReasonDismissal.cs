/*
 * Writes a fixed prefix plus one randomly picked string from one of three arrays into the text;
 * Awake sets a default reason, and the other two public methods replace it with a health or
 * patience reason.
 */
using TMPro;
using UnityEngine;

public class ReasonDismissal : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private string[] _defaultDismissal;
    [SerializeField] private string[] _healthDismissal;
    [SerializeField] private string[] _patienceDismissal;


    private void Awake()
    {
        DefaultDismissal();
    }

    public void DefaultDismissal()
    {
        // Random.Range with int arguments excludes its maximum, so the index runs from 0 to
        // Length-1.
        _text.text = "Причина увольнения: " + _defaultDismissal[Random.Range(0, _defaultDismissal.Length)];
    }

    public void HealthDismissal()
    {
        _text.text = "Причина увольнения: " + _healthDismissal[Random.Range(0, _healthDismissal.Length)];
    }

    public void PatienceDismissal()
    {
        _text.text = "Причина увольнения: " + _patienceDismissal[Random.Range(0, _patienceDismissal.Length)];
    }
}
