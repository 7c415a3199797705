/*
 * Moves the object along the Bezier curves under bezierGroup, one curve at a time in child order.
 * Its speed eases toward targetSpeed and it turns to face the curve direction. A negative speed
 * runs each curve from end to start and steps back to the previous curve, wrapping at both ends of
 * the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BezierTraveler : MonoBehaviour {

    public Transform bezierGroup;

    private int currentIndex = 0;
    [Range(0.1f, 1f)]
    public float acceleration = 0.4f;
    [Range(-1f, 1f)]
    public float targetSpeed = 0.4f;


    #region Private Vars
    private Transform _transform;
    private List<BezierCurve> _curves;
    private float currentSpeed = 0;
    #endregion

    private void Awake()
    {
        _transform = transform;
    }

    void Start () {
        currentIndex = 0;
        _curves = new List<BezierCurve>();
        foreach (BezierCurve bezierCurve in bezierGroup.GetComponentsInChildren<BezierCurve>())
            _curves.Add(bezierCurve);

        _transform.position = _curves[currentIndex].GetPoint(0f);

        currentSpeed = DetermineSpeed();

        StartCoroutine(MoveOnCurves());
    }

    IEnumerator MoveOnCurves()
    {
        while(true)
        {
            BezierCurve currentCurve = _curves[currentIndex];

            // A negative speed starts at the curve end (t = 1) and counts down; the inner loop
            // ends once t leaves the range [0, 1].
            float elapsedTime = currentSpeed < 0 ? 1f : 0f;
            while (elapsedTime <= 1f && elapsedTime >= 0)
            {
                _transform.position = currentCurve.GetPoint(elapsedTime);

                Vector3 viewPoint = _transform.position + (currentCurve.GetDirection(elapsedTime) * 2f);
                Quaternion currentRotation = _transform.rotation;
                _transform.LookAt(viewPoint, Vector3.up);
                // Slerp by deltaTime * 17 smooths the turn: at 60 fps each frame covers about 28%
                // of the remaining angle.
                _transform.rotation = Quaternion.Slerp(currentRotation, _transform.rotation, Time.deltaTime * 17f);

                currentSpeed = DetermineSpeed();
                yield return null;
                elapsedTime += currentSpeed * Time.deltaTime;
            }

            currentIndex = GetNextIndex();
            yield return null;
        }
    }

    float DetermineSpeed()
    {
        // Speed changes by at most 2 * acceleration per second; with acceleration 0.4, going from
        // 0 to 0.4 takes 0.5 s.
        return Mathf.MoveTowards(currentSpeed, targetSpeed, Time.deltaTime * acceleration * 2f);
    }

    int GetNextIndex()
    {
        int toReturn;

        if(currentSpeed > 0)
        {
            toReturn = currentIndex + 1;
            toReturn = toReturn < _curves.Count ? toReturn : toReturn % _curves.Count;
        }
        else
        {
            toReturn = currentIndex - 1;
            toReturn = toReturn < 0 ? _curves.Count - 1 : toReturn;
        }

        return toReturn;
    }
}
