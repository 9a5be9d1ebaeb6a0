/*
 * Holds a static attempCount, 10 by default and shared across the program; instances carry no
 * state.
 */
using DigitizerEngine.Diagnose;

namespace DigitizerEngine
{
    public class Connect
    {
        public static int attempCount = 10;
        public Connect()
        {
        }
    }
}
