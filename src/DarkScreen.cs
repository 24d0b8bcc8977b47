using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen image that fades to the opacity given to ShowDarkScreen and, once there, runs the
/// actions handed to DoWhenShow.
/// </summary>
[RequireComponent(typeof(Image))]
public class DarkScreen : MonoBehaviour
{
    [SerializeField] private float _fadeSpeed = 1f; // alpha per second

    private Image _image;
    private float _targetAlpha;
    private bool _isShowing;
    private DarkScreenActions _actions;

    private void Awake()
    {
        _image = GetComponent<Image>();
    }

    public void ShowDarkScreen(float opacity)
    {
        _targetAlpha = opacity;
        _isShowing = true;
    }

    /// <summary>
    /// Runs the actions once, when the screen is fully shown; a later call replaces pending ones.
    /// </summary>
    public void DoWhenShow(DarkScreenActions actions)
    {
        _actions = actions;
    }

    private void Update()
    {
        if (!_isShowing)
        {
            return;
        }

        var color = _image.color;
        color.a = Mathf.MoveTowards(color.a, _targetAlpha, _fadeSpeed * Time.deltaTime);
        _image.color = color;

        if (color.a == _targetAlpha && _actions != null)
        {
            var actions = _actions;
            _actions = null;
            actions.Run();
        }
    }
}
