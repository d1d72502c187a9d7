using System.Collections;
using UnityEngine;

namespace Lorvizo
{
    public static class Helpers
    {
        /// <summary>
        /// Moves the transform to the point over time seconds along an arc that rises height above
        /// the straight line at its middle.
        /// </summary>
        public static IEnumerator SetPosition(Transform transform, Vector3 to, float height, float time)
        {
            Vector3 from = transform.position;
            float current = 0f;
            while (current < time)
            {
                if (transform == null)
                    yield break;
                current += Time.deltaTime;
                float t = Mathf.Clamp01(current / time);
                transform.position = Vector3.Lerp(from, to, t) + Vector3.up * (height * 4f * t * (1f - t));
                yield return null;
            }
        }

        /// <summary>
        /// Puts the transform at the position, dropped onto the Ground layer below or above it when
        /// there is ground there.
        /// </summary>
        public static void SetOnGround(Transform transform, Vector3 position)
        {
            RaycastHit hit;
            if (Physics.Raycast(position + Vector3.up * 100f, Vector3.down, out hit, 200f, 1 << LayerMask.NameToLayer("Ground")))
            {
                position.y = hit.point.y;
            }
            transform.position = position;
        }

        public static bool HasLayerMask(int mask, int layers)
        {
            return (mask & layers) != 0;
        }

        /// <summary>
        /// Packs a mission id, a car and its four upgrade levels (0 to 9 each) into one score, one
        /// decimal digit each after the id: id 12, car 2, levels 3 1 0 4 give 1223104.
        /// </summary>
        public static int EncodeScore(int id, int car, int damage, int armor, int speed, int fuel)
        {
            return ((((id * 10 + car) * 10 + damage) * 10 + armor) * 10 + speed) * 10 + fuel;
        }

        /// <summary>
        /// Unpacks EncodeScore: id, car, damage, armor, speed, fuel.
        /// </summary>
        public static int[] Decode(int score)
        {
            int[] values = new int[6];
            for (int i = 5; i > 0; i--)
            {
                values[i] = score % 10;
                score /= 10;
            }
            values[0] = score;
            return values;
        }
    }
}
