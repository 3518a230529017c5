using UnityEngine;
using static Make;

// Game4
static class Game4
{
    public static void Layout()
    {
    }
}
