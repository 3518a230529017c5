using UnityEngine;
using static Make;

// Game2
static class Game2
{
    public static void Layout()
    {
    }
}
