/*
 * Converts start/end point pairs between Vector3 form and Transform form. It also builds Vector3
 * pairs from a container's children by matching the numbers in their names. Every method returns
 * null rather than an empty array when there is nothing to return.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace StartEndPairs
{
    public static class StartEndPairsConverter
    {
        public static StartEndTRPair[] StartEndV3toTR(StartEndV3Pair[] v3Pairs, Transform container = null)
        {
            if (v3Pairs != null && v3Pairs.Length > 0)
            {
                var trPairs = new StartEndTRPair[v3Pairs.Length];

                for (int i = 0; i < v3Pairs.Length; i++)
                {
                    // Each pair gets two new GameObjects named by index, such as StartPoint (0)
                    // and EndPoint (0), and the caller owns them. Setting the parent after the
                    // position keeps the world position. With no container, the objects stay at
                    // the scene root.
                    var startTR = new GameObject(string.Format("StartPoint ({0})", i)).transform;
                    startTR.position = v3Pairs[i].StartPointV3;
                    startTR.parent = container ? container : null;

                    var endTR = new GameObject(string.Format("EndPoint ({0})", i)).transform;
                    endTR.position = v3Pairs[i].EndPointV3;
                    endTR.parent = container ? container : null;

                    trPairs[i] = new StartEndTRPair(startTR, endTR);
                }

                return trPairs;
            }

            return null;
        }

        public static StartEndV3Pair[] StartEndTRtoV3(StartEndTRPair[] trPairs)
        {
            if (trPairs != null && trPairs.Length > 0)
            {
                var v3Pairs = new List<StartEndV3Pair>(trPairs.Length);
                for (int i = 0; i < trPairs.Length; i++)
                {
                    // Pairs with a missing or destroyed transform are skipped, so the output can
                    // be shorter than the input.
                    if (trPairs[i].StartPointTR != null && trPairs[i].EndPointTR != null)
                    {
                        v3Pairs.Add(new StartEndV3Pair(trPairs[i].StartPointTR.position, trPairs[i].EndPointTR.position));
                    }
                }

                if(v3Pairs.Count > 0)
                {
                    return v3Pairs.ToArray();
                }
            }

            return null;
        }

        public static StartEndV3Pair[] StartEndV3fromContainer(Transform container, string startNamePart = "start", string endNamePart = "end")
        {
            // Name parts where one contains the other are refused. Otherwise an end-named child
            // would also match the start part and then be dropped by the start branch.
            if (startNamePart != endNamePart && !endNamePart.Contains(startNamePart) && !startNamePart.Contains(endNamePart))
            {
                if (container != null && container.childCount > 0)
                {
                    var startSortedObjects = new SortedDictionary<int, Transform>();
                    var endSortedObjects = new SortedDictionary<int, Transform>();

                    foreach (Transform t in container)
                    {
                        // The first integer in a child's name, with an optional minus sign, is its
                        // pairing key: "Point-2 start" gives -2 and "start 1 (4)" gives 1.
                        // Children with no digits are skipped. int.Parse throws on a number too
                        // large for int.
                        var numericName = Regex.Match(t.name, @"-?\d+").Value;
                        if(numericName.Length > 0)
                        {
                            int intName = int.Parse(numericName);

                            // Matching is case-insensitive, and a name holding both parts goes to
                            // neither list. Add throws if two starts or two ends share a number.
                            if (t.name.IndexOf(startNamePart, System.StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                if (t.name.IndexOf(endNamePart, System.StringComparison.OrdinalIgnoreCase) < 0)
                                {
                                    startSortedObjects.Add(intName, t);
                                }
                            }else if(t.name.IndexOf(endNamePart, System.StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                endSortedObjects.Add(intName, t);
                            }
                        }                        
                    }

                    if(startSortedObjects.Count > 0)
                    {
                        var v3Pairs = new List<StartEndV3Pair>(startSortedObjects.Count);
                        // Starts come out in ascending key order, and a start with no end of the
                        // same number is dropped. Example: children start 2, end 2, start 1, end 1
                        // and start 5 yield the pairs for 1 and then 2.
                        foreach (var entry in startSortedObjects)
                        {
                            if (endSortedObjects.ContainsKey(entry.Key))
                            {
                                v3Pairs.Add(new StartEndV3Pair(entry.Value.position, endSortedObjects[entry.Key].position));
                            }
                        }

                        if(v3Pairs.Count > 0)
                        {
                            return v3Pairs.ToArray();
                        }
                    }
                }
            }

            return null;
        }
    }
}
