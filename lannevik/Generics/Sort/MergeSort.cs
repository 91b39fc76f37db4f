/*
 * Merges two lists, each already ordered by a caller-supplied comparer, into one new ordered list,
 * the step a merge sort repeats. The first method merges the items themselves; the second merges
 * two key lists and carries a parallel object list along, so each object keeps the same position
 * as its key. Both walk the inputs with one index per side, take the smaller head, and once one
 * side is used up copy the rest of the other.
 */
namespace lannevik.Generics.Sort
{
    public class MergeSort
    {
        /// <summary>
        /// Merge two already sorted lists and return the merged one sorted :)
        /// In stable sorting the left and right which are equal are sorted with
        /// left first then right - thus the name "stable", if not stable it is
        /// Non-Deterministic Sort, faster but anything could happens.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Left"></param>
        /// <param name="Right"></param>
        /// <param name="Comparer"></param>
        /// <param name="Invert"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<T> Merge<T>(
            System.Collections.Generic.List<T> Left,
            System.Collections.Generic.List<T> Right,
            System.Func<object, object, int> Comparer,
            bool Invert)
        {
            int lindexCurrent = 0, lindexEnd = Left.Count;
            int rindexCurrent = 0, rindexEnd = Right.Count;
            // Every comparer result is multiplied by this, so Invert turns an ascending comparer
            // into a descending one: a result of 3 becomes -3.
            int invert = 1;
            if (Invert)
                invert = -1;
            System.Collections.Generic.List<T> result = new System.Collections.Generic.List<T>();
            // The do-while body runs once before its test, so with both lists empty the last
            // branch would read Right[0] and throw; this early return prevents that.
            if (lindexEnd == 0 && rindexEnd == 0)
                return result;
            do
            {
                if (lindexCurrent < lindexEnd && rindexCurrent < rindexEnd)
                {
                    // Using <= 0 takes the left item on ties, so equal items keep left before
                    // right (stable); a 0 result stays 0 when inverted, so this holds in both
                    // directions.
                    if (Comparer(Left[lindexCurrent], Right[rindexCurrent]) * invert <= 0)
                    {
                        result.Add(Left[lindexCurrent]);
                        lindexCurrent++;
                    }
                    else
                    {
                        result.Add(Right[rindexCurrent]);
                        rindexCurrent++;
                    }
                }
                else if (lindexCurrent < lindexEnd) // add rest of left
                {
                    result.Add(Left[lindexCurrent]);
                    lindexCurrent++;
                }
                else
                { // add rest of right
                    // Reached only when left is used up; the loop condition guarantees right still
                    // has an item here.
                    result.Add(Right[rindexCurrent]);
                    rindexCurrent++;
                }
            }
            while ((lindexCurrent < lindexEnd || rindexCurrent < rindexEnd));
            return result;
        }

        public static System.Collections.Generic.List<KeyType> Merge<KeyType, ObjectType>(
        System.Collections.Generic.List<KeyType> LeftKeys,
        System.Collections.Generic.List<KeyType> RightKeys,
        System.Collections.Generic.List<ObjectType> LeftObjects,
        System.Collections.Generic.List<ObjectType> RightObjects,
        System.Func<object, object, int> Comparer,
        bool Invert,
        out System.Collections.Generic.List<ObjectType> MergedObjects)
        {
            // Objects are read with the key indexes, so each object list must be at least as long
            // as its key list or indexing throws.
            int lindexCurrent = 0, lindexEnd = LeftKeys.Count;
            int rindexCurrent = 0, rindexEnd = RightKeys.Count;
            int invert = 1;
            if (Invert)
                invert = -1;
            System.Collections.Generic.List<KeyType> resultk = new System.Collections.Generic.List<KeyType>();
            System.Collections.Generic.List<ObjectType> resulto = new System.Collections.Generic.List<ObjectType>();
            // The out parameter must be assigned before any return, including this empty case.
            if (lindexEnd == 0 && rindexEnd == 0)
            {
                MergedObjects = resulto;
                return resultk;
            }
            do
            {
                if (lindexCurrent < lindexEnd && rindexCurrent < rindexEnd)
                {
                    // Key and object are taken from the same side and index together, so the two
                    // results stay aligned.
                    if (Comparer(LeftKeys[lindexCurrent], RightKeys[rindexCurrent]) * invert <= 0)
                    {
                        resultk.Add(LeftKeys[lindexCurrent]);
                        resulto.Add(LeftObjects[lindexCurrent]);
                        lindexCurrent++;
                    }
                    else
                    {
                        resultk.Add(RightKeys[rindexCurrent]);
                        resulto.Add(RightObjects[rindexCurrent]);
                        rindexCurrent++;
                    }
                }
                else if (lindexCurrent < lindexEnd) // add rest of left
                {
                    resultk.Add(LeftKeys[lindexCurrent]);
                    resulto.Add(LeftObjects[lindexCurrent]);
                    lindexCurrent++;
                }
                else
                { // add rest of right
                    resultk.Add(RightKeys[rindexCurrent]);
                    resulto.Add(RightObjects[rindexCurrent]);
                    rindexCurrent++;
                }
            }
            while ((lindexCurrent < lindexEnd || rindexCurrent < rindexEnd));
            MergedObjects = resulto;
            return resultk;
        }
    }
}
