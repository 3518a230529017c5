using UnityEngine;
using static Make;

// Game6
static class Game6
{
    public static void Layout()
    {
    }
}
