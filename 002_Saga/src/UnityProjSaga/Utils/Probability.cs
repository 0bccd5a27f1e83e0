using System.Collections.Generic;
using System;

namespace Saga.Utils
{
    public sealed class Probability
    {
        /// <summary>
        /// Arguments alternate weight and item, so itemWithProbability&lt;string&gt;(3, "a", 1,
        /// "b") picks "a" three times in four. Weights must be boxed ints, because the unboxing
        /// cast throws for any other numeric type. A trailing unpaired argument is ignored.
        /// </summary>
        public static T itemWithProbability<T>(params object[] pairs) where T : class
        {
            if (pairs != null)
            {
                var items = new List<KeyValuePair<int, T>>();

                for (int i = 0; i < pairs.Length / 2; i++)
                {
                    int j = i * 2;
                    int k = i * 2 + 1;
                    items.Add(new KeyValuePair<int, T>((int)pairs[j], (T)pairs[k]));
                }

                return itemWithProbability(items);
            }

            return default(T);
        }

        /// <summary>
        /// items is enumerated twice and must yield the same sequence both times. With weights 3
        /// and 1, key is 0..3; key 3 fails 3 &lt; 3, drops to 0 and picks the second item. A zero
        /// or empty total returns null, and a negative total makes Random.Next throw.
        /// </summary>
        public static T itemWithProbability<T>(IEnumerable<KeyValuePair<int, T>> items) where T : class
        {
            int mx = 0;
            foreach (KeyValuePair<int, T> item in items)
            {
                mx = mx + item.Key;
            }

            //use different sums in mx if the totals of your dictionary values don't add to what you want

            System.Random RandomI = new System.Random();
            int key = RandomI.Next(mx);

            foreach (KeyValuePair<int, T> item in items)
            {
                if (key < item.Key)
                {
                    return item.Value;
                }
                key = key - item.Key;
            }

            return null;
        }

        /// <summary>
        /// The dictionary key is the weight, so two outcomes cannot share one weight; {50: true,
        /// 50: false} cannot be built.
        /// </summary>
        public static bool itemWithProbability(Dictionary<int, bool> items)
        {
            int mx = 0;
            foreach (KeyValuePair<int, bool> item in items)
            {
                mx = mx + item.Key;
            }

            //use different sums in mx if the totals of your dictionary values don't add to what you want

            System.Random RandomI = new System.Random();
            int key = RandomI.Next(mx);

            foreach (KeyValuePair<int, bool> item in items)
            {
                if (key < item.Key)
                {
                    return item.Value;
                }
                key = key - item.Key;
            }

            return false;
        }

        public static int itemWithProbability(Dictionary<int, int> items)
        {
            int mx = 0;
            foreach (KeyValuePair<int, int> item in items)
            {
                mx = mx + item.Key;
            }

            //use different sums in mx if the totals of your dictionary values don't add to what you want

            System.Random RandomI = new System.Random();
            int key = RandomI.Next(mx);

            foreach (KeyValuePair<int, int> item in items)
            {
                if (key < item.Key)
                {
                    return item.Value;
                }
                key = key - item.Key;
            }

            // 0 also comes back when nothing was picked, so it cannot be told apart from a picked
            // 0.
            return 0;
        }






        /// <summary>
        /// Here the dictionary value is the weight and the key is the item returned.
        /// </summary>
        public static T itemWithProbabilityAndClass<T>(Dictionary<T, int> items) where T : class
        {
            int mx = 0;
            foreach (KeyValuePair<T, int> item in items)
            {
                mx = mx + item.Value;
            }

            //use different sums in mx if the totals of your dictionary values don't add to what you want

            System.Random RandomI = new System.Random();
            int key = RandomI.Next(mx);

            foreach (KeyValuePair<T, int> item in items)
            {
                if (key < item.Value)
                {
                    return item.Key;
                }
                key = key - item.Value;
            }

            return null;
        }

        /// <summary>
        /// Weights are scaled by 100 and truncated, so 0.255 counts as 25 and anything below 0.01
        /// is never picked. nullvalue comes back when the scaled total is 0.
        /// </summary>
        public static T itemWithProbabilityAndObject<T>(Dictionary<T, float> items, T nullvalue)
        {
            int mx = 0;
            foreach (KeyValuePair<T, float> item in items)
            {
                mx = mx + (int)(item.Value * 100f);
            }

            //use different sums in mx if the totals of your dictionary values don't add to what you want

            System.Random RandomI = new System.Random();
            int key = RandomI.Next(mx);

            foreach (KeyValuePair<T, float> item in items)
            {
                if (key < (int)(item.Value * 100f))
                {
                    return item.Key;
                }
                key = key - (int)(item.Value * 100f);
            }

            return nullvalue;
        }



    }
}
