using System.Collections.Generic;
using UnityEngine;

public class LineSmoother : MonoBehaviour
{
    /// <summary>
    /// Fits one curve per axis, keyed by point index, and samples extra points between each
    /// neighbouring pair. The original points are always kept, and an empty input returns an empty
    /// array.
    /// </summary>
    public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize)
    {

        AnimationCurve curveX = new AnimationCurve();//The curve used for the x axis
        AnimationCurve curveY = new AnimationCurve();//The curve used for the y axis
        AnimationCurve curveZ = new AnimationCurve();//The curve used for the z axis

        Keyframe[] keyframesX = new Keyframe[inputPoints.Length];//Create the keyframes for each axis
        Keyframe[] keyframesY = new Keyframe[inputPoints.Length];
        Keyframe[] keyframesZ = new Keyframe[inputPoints.Length];

        for (int i = 0; i < inputPoints.Length; i++)//Loop through inputs and add them to the keyframe
        {
            keyframesX[i] = new Keyframe(i, inputPoints[i].x);
            keyframesY[i] = new Keyframe(i, inputPoints[i].y);
            keyframesZ[i] = new Keyframe(i, inputPoints[i].z);
        }

        curveX.keys = keyframesX;//Saves the keyframes to the curve
        curveY.keys = keyframesY;
        curveZ.keys = keyframesZ;

        for (int i = 0; i < inputPoints.Length; i++)//Makes sure that the keyframes are tangental
        {
            curveX.SmoothTangents(i, 0);
            curveY.SmoothTangents(i, 0);
            curveZ.SmoothTangents(i, 0);
        }

        List<Vector3> values = new List<Vector3>();//List of the newly calculated values
        for (int i = 0; i < inputPoints.Length; i++)
        {
            values.Add(inputPoints[i]);//Add the original node to the list
            if (i + 1 < inputPoints.Length)//Makes sure it has somewhere to venture to
            {
                float distance = Vector3.Distance(inputPoints[i], inputPoints[i + 1]);//Calculates distance between two nodes
                // This is the floor of distance over segmentSize, and the inner loop adds one less
                // than that. Distance 5 with segmentSize 2 gives 2, so one point at i + 0.5. Under
                // 2 segments adds none. segmentSize must be above zero.
                int inBetween = (int)(distance / segmentSize);//Works out how many segments should be in between two nodes
                for (int j = 1; j < inBetween; j++)
                {

                    float time = (float)j / inBetween + i;
                    Vector3 pos = new Vector3(curveX.Evaluate(time), curveY.Evaluate(time), curveZ.Evaluate(time));//Calculated the position
                    values.Add(pos);//Adds the position
                }
            }
        }
        return values.ToArray();
    }
}
