/*
 * Collection and text helpers: an in-place shuffle, two ways to spread one sequence evenly through
 * another, and tk2d text setters that commit the mesh. One setter can shrink text to fit a line
 * limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ExtensionMethods
{
	/// <summary>
	/// Fisher–Yates: walks down from the end and swaps each slot with a random slot at or below it.
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{		
		System.Random rng = new System.Random ();
		int count = list.Count;
		while (count > 1)
        {
            count--;
            int next = rng.Next(count + 1);
            T value = list[next];
            list[next] = list[count];
            list[count] = value;
        }	
	}

	/// <summary>
	/// Every mixStart-th position, counting from 1, takes the next mix item. With 6 source items
	/// and 2 mix items, mixStart = 4, giving s0 s1 s2 m0 s3 s4 s5 m1.
	/// </summary>
	public static IEnumerable<T> Mix<T>(this IEnumerable<T> source, IEnumerable<T> mix)
    {
        var src = source.ToArray();
        var m = mix.ToArray();
        int total = (src.Count() + m.Count());
        // Math.Max keeps the divisor at least 1 when mix is empty.
        int mixStart = src.Count() / Math.Max(m.Count(), 1) + 1;
        int currentSrc = 0;
        int currentMix = 0;
        var result = new List<T>();
        for (int i = 0; i < total; i++)
        {
            var currentPosition = i + 1;
            if (currentPosition % mixStart == 0 && currentMix < m.Length)
            {
                result.Add(m[currentMix]);
                currentMix++;
            }
            else
            {
                result.Add(src[currentSrc]);
                currentSrc++;
            }
        }
        return result;
    }

    /// <summary>
    /// Items of the shorter sequence go at positions divisible by everyXParam, counting from 0.
    /// With 5 and 2 items, everyXParam = floor(2.5) + 1 = 3, giving b0 a0 a1 b1 a2 a3 a4.
    /// </summary>
    public static IEnumerable<T> MixSpecial<T>(this IEnumerable<T> first, IEnumerable<T> second)
    {
        int firstCount = first.Count();
        int secondCount = second.Count();

        // make sure that the first parameter is always the longer sequence
        if (firstCount < secondCount)
        {
            var temp = first;
            first = second;
            second = temp;
            firstCount = first.Count();
            secondCount = second.Count();
        }

        float everyXParam = Mathf.Floor((float)firstCount / secondCount) + 1;

        // amount of elements to return (sum of firstCount + secondCount)
        int totalElementCount = firstCount + secondCount;

        // new list with enough capacity
        var result = new List<T>(totalElementCount);

        int iOverall = 0, iFirst = 0, iSecond = 0;

        for (; iOverall < totalElementCount; iOverall++)
        {
            // if i can be divided by every nth
            if(iOverall % everyXParam == 0 && iSecond < secondCount)
            	result.Add(second.ElementAt(iSecond++));            
            else 
				result.Add(first.ElementAt(iFirst++));
            
        }

        return result;
    }	

	public static void SetText(this tk2dTextMesh textMesh, string text)
	{
		textMesh.text = text;
		textMesh.Commit();
	}

	// Shrinks the text's scale when it needs more lines than allowed.
	public static void SetTextWithMaxLines(this tk2dTextMesh textMesh, string text, int maxLines)
	{
		textMesh.SetText(text);
		// The letter "A" stands in for one line's height. For example, with lineHeight 10,
		// maxLines 2 and a text height of 30, shrink = 20 / 30. The x and y scale are then
		// multiplied by about 0.67 from the mesh's current scale, and z is unchanged.
		float lineHeight = textMesh.GetEstimatedMeshBoundsForString("A").size.y;
		float height = textMesh.GetEstimatedMeshBoundsForString(text).size.y;
		if (height > lineHeight * maxLines)
		{
			float shrink = lineHeight * maxLines / height;
			textMesh.scale = new Vector3(textMesh.scale.x * shrink, textMesh.scale.y * shrink, textMesh.scale.z);
			textMesh.Commit();
		}
	}
}
