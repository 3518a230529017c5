using UnityEngine;
using static Make;

// Game5
static class Game5
{
    public static void Layout()
    {
    }
}
