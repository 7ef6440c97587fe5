/*
 * Holds one controller rumble: a duration, left and right motor strengths, a timer starting at
 * zero and an unset finished flag.
 */
namespace BananaSplit
{
    class Rumble
    {
        public float duration;
        public float lMotor;
        public float rMotor;

        public float timer;
        public bool isFinished;

        public Rumble(float d, float lM, float rM)
        {
            timer = 0.0f;
            isFinished = false;
            duration = d;
            lMotor = lM;
            rMotor = rM;
        }
    }
}
