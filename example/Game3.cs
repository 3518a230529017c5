using UnityEngine;
using static Make;

// Game3
static class Game3
{
    public static void Layout()
    {
    }
}
