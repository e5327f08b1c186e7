using UnityEngine;

namespace Stg
{
    public static class General
    {
        //The prefix of the PlayerPrefs keys that hold the selected skills.
        public const string PlayerPrefsSkillKeyWord = "PlayerSkill";

        //0 degree points right, counter-clockwise.
        public static Vector2 DegreeToVector(float degrees)
        {
            return new Vector2(Mathf.Cos(degrees * Mathf.Deg2Rad), Mathf.Sin(degrees * Mathf.Deg2Rad));
        }

        public static float VectorToDegree(Vector2 v)
        {
            return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
        }

        //The same keys mirrored in time, so that a curve plays backwards.
        public static Keyframe[] KeyframeReverse(Keyframe[] keys)
        {
            Keyframe[] reversed = new Keyframe[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                Keyframe k = keys[keys.Length - 1 - i];
                reversed[i] = new Keyframe(keys[keys.Length - 1].time - k.time, k.value);
            }
            return reversed;
        }

        //Positive localScale.x faces right.
        public static void LookAtTargetHorizontal(GameObject self, GameObject target)
        {
            Vector3 s = self.transform.localScale;
            float side = Mathf.Sign(target.transform.position.x - self.transform.position.x);
            self.transform.localScale = new Vector3(Mathf.Abs(s.x) * side, s.y, s.z);
        }
    }

    public static class MinuteSecondTime
    {
        public static string SecondToMinuteSecond(float seconds)
        {
            int s = seconds > 0 ? (int)seconds : 0;
            return s / 60 + ":" + (s % 60).ToString("00");
        }
    }
}
