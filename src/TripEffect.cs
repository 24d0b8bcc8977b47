/*
 * Runs a timed trip effect. While it lasts, the character IK and swinging bike get trip speeds,
 * the bike controller gets "Trip" bonuses, and the attached Image cycles its hue at alpha 0.12.
 * Trip later restores the defaults captured in Awake and removes the bonuses. _activeTrips is
 * static, so it is shared by every TripEffect and reset to 0 by each Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TripEffect : MonoBehaviour
{
    [SerializeField]
    private BikeController _bikeController;
    [SerializeField]
    private CharacterIK _characterIK;
    [SerializeField]
    private SwingingBike _swingingBike;
    [SerializeField]
    private float _characterIKMovementSpeed;
    [SerializeField]
    private float _characterIKRotationSpeed;
    [SerializeField]
    private float _addMotorTorque;
    [SerializeField]
    private float _addSpeed;
    [SerializeField]
    private float _swiningFactor;

    [SerializeField]
    private float _tripTime;
    [SerializeField]
    private float _tripSpeed;

    private float _timer;
    private float _defaultMovementSpeed;
    private float _defaultRotationSpeed;

    private Image _image;
    private static int _activeTrips = 0;

    private void Awake()
    {
        _defaultMovementSpeed = _characterIK.MovementSpeed;
        _defaultRotationSpeed = _characterIK.RotationSpeed; 
        _image = GetComponent<Image>();
        _activeTrips = 0;
    }

    public void StartTrip()
    {
        // A call during a running trip only resets _timer, which gives the current trip a full
        // _tripTime from now; the counter is stepped back so it stays at 1.
        _activeTrips++;
        if (_activeTrips > 1)
        {
            Debug.Log("Trip effect already active. Ignoring new trip.");
            _timer = 0;
            _activeTrips--;
            return;
        }
        StopAllCoroutines(); 
        _timer = 0;
        ChangeAlpha(0.12f);
        StartCoroutine(Trip());
    }

    private IEnumerator Trip()
    {
        _characterIK.RotationSpeed = _characterIKRotationSpeed;
        _swingingBike.FactorSpeed = _swiningFactor;

        // Contains compares against a freshly built Bonus, so the result depends on how Bonus
        // defines equality.
        if (!_bikeController.MotorBonus.Contains(new Bonus { bonusName = "Trip", addValue = _addMotorTorque }))
        {
            _bikeController.MotorBonus.Add(new Bonus { bonusName = "Trip", addValue = _addMotorTorque });
        }
        if (!_bikeController.ForwardBonus.Contains(new Bonus { bonusName = "Trip", addValue = _addSpeed }))
        {
            _bikeController.ForwardBonus.Add(new Bonus { bonusName = "Trip", addValue = _addSpeed });
        }
        if (!_bikeController.BackwardBonus.Contains(new Bonus { bonusName = "Trip", addValue = _addSpeed }))
        {
            _bikeController.BackwardBonus.Add(new Bonus { bonusName = "Trip", addValue = _addSpeed });
        }

        while (_timer <= _tripTime)
        {
            _timer += Time.deltaTime;

            // Re-applied every frame, but only while the speed is non-zero, so a zero set
            // elsewhere is left alone.
            if (_characterIK.MovementSpeed != 0)
            {
                _characterIK.MovementSpeed = _characterIKMovementSpeed;
            }

            Color.RGBToHSV(_image.color, out float h, out float s, out float v);
            if (h >= 1f)
            { 
                h = 0f;
            }
            // Hue advances _tripSpeed per second; for example, at 0.5 it cycles through all hues
            // in about 2 s.
            h += Time.deltaTime * _tripSpeed;
            Color newColor = Color.HSVToRGB(h, s, v);
            newColor.a = 0.12f;
            _image.color = newColor;

            yield return null; 
        }

        _characterIK.MovementSpeed = _defaultMovementSpeed;
        _characterIK.RotationSpeed = _defaultRotationSpeed;
        // The swing factor is reset to 1, not to a captured value.
        _swingingBike.FactorSpeed = 1;

        // Removes every "Trip" bonus by name, whatever its value.
        _bikeController.MotorBonus.RemoveAll(x => x.bonusName == "Trip");
        _bikeController.ForwardBonus.RemoveAll(x => x.bonusName == "Trip");
        _bikeController.BackwardBonus.RemoveAll(x => x.bonusName == "Trip");
       
        ChangeAlpha(0f);
        // Set to 0 rather than decremented, because a running trip always holds the count at 1.
        _activeTrips = 0;
    }

    private void ChangeAlpha(float targetAlpha)
    {
        Color color = _image.color;
        color.a = targetAlpha;
        _image.color = color;
    }
}
