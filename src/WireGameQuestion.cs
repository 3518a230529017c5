using UnityEngine;

/// <summary>
/// This script stores all the questions first, so they can be manipulated in the inspector.
/// </summary>
[System.Serializable]
public class WireGameQuestion
{
    /// <summary>
    /// The question's textual scenario.
    /// </summary>
    public string questionText;
    /// <summary>
    /// The total wire length.
    /// </summary>
    public float wireLength;
    /// <summary>
    /// Some questions may not have a mixed end, same end, or either. <br>
    /// These must be either "mixed", "same", "either", "fixed1", "fixed2", or "fixed3". <br>
    /// This specifies the wire lengths and how you construct the wire.
    /// </summary>
    public string mixedSameEither;
    /// <summary>
    /// Sets the maximum amount of wire limit for this question, Most are >1, but some may have a range of 2-5, or even a constraint of exactly 5 wires to achieve.<br>
    /// ">1", "1-2", "1-3", "1-4", "1-5", "2-5", "1", "2", "3", "4", "5", "0-5"
    /// </summary>
    public string numberofwires;
    /// <summary>
    /// Some questions might only use wires of specified lengths to solve.
    /// </summary>
    public string[] fractionsAvailable;
}
