using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorviNex.Logger;

public static class ArrayUtils
{
    // NOTE: it's possible to make it shorter, but this is easiest to read
    public static void ForEach<T>(this T[] arr, Action<T> action) {
        foreach (var t in arr) {
            action.Invoke(t);
        }
    }

	public static System.Collections.Generic.IEnumerator<T> GetEnumeratorT<T>(this T[] arr) {
		return ((IEnumerable<T>)arr).GetEnumerator();
    }

    public static Boolean Exists<T>(this T[] arr, Predicate<T> match)
    {
        return Array.Exists(arr, match);
    }

    public static T Find<T>(this T[] arr, Predicate<T> match)
    {
        return Array.Find(arr, match);
    }
    

    public static T[] FindAll<T>(this T[] arr, Predicate<T> match)
    {
        return Array.FindAll(arr, match);
    }

    /**
     * Returns true if value is found inside array. 
     */
    public static Boolean Contains<T>(this T[] arr, T match)
    {
        return Array.IndexOf(arr, match) >= 0;
    }

    /**
     * Returns index of value inside array. 
     */
    public static Int32 IndexOf<T>(this T[] arr, T match)
    {
        return Array.IndexOf(arr, match);
    }

    /*
    * Empties an array. Shortcut for Array.Resize(ref source, 0);
    * 
    */
	public static void ClearArray<T>(ref T[] source) {
        // ClearArray, RemoveIndexFromArray, RemoveFromArray and AddToArray take the array by ref
        // because Array.Resize replaces it; other references to the old array keep the old
        // contents.
        if (source==null) {
			Logger.Warn("ClearArray called with null array");
            return;
        }
        Array.Resize(ref source,0);
    }

    /*
    * Removes the item at index and shifts the following items down
    * 
    */
	public static void RemoveIndexFromArray<T>(ref T[] source, int index) {
        if (source==null) {
			Logger.Warn("RemoveFromArray called with null array");
            return;
        }

        // pointer to last
        Int32 lastIndex = source.Length-1;

        // Removing the last item needs no shift, only the resize below. Index is not range
        // checked: on an empty array lastIndex is -1 and Resize throws.
        if (index<lastIndex) {
            Array.Copy(source, index+1, source, index, source.Length-index-1);
        }

        Array.Resize(ref source,lastIndex);
    }

    /*
    * Removes exactly one instance of an object. If you have duplicate objects, only the first occurance is removed.
    * You may want to call this method in a while loop if you must remove duplicates with it.
    * 
    */
	public static void RemoveFromArray<T>(ref T[] source, T toRemove) {
        if (source==null) {
			Logger.Warn("RemoveFromArray called with null array");
            return;
        }

        Int32 index = Array.IndexOf(source, toRemove);

        if (index>=0) {
			RemoveIndexFromArray<T>(ref source, index);
        }
    }


    /*
    * Removes exactly one instance of each object in the list. If you have duplicate objects, only the first occurance is removed.
    * 
    */
	public static void RemoveFromArray<T>(ref T[] source, List<T> toRemove) {
        if (source==null) {
			Logger.Warn("RemoveFromArray called with null array");
            return;
        }

		if (toRemove==null || toRemove.Count == 0) {
            return;
        }

        // Each list entry removes only one matching element, e.g. source {a,a,b} minus {a} leaves
        // {a,b}.
        var sourceList =  new List<T>(source);
        for (int i=0; i<toRemove.Count; i++) {
            sourceList.Remove(toRemove[i]);
        }

        Array.Resize(ref source, sourceList.Count);

        for (int i=0; i<sourceList.Count; i++) {
            source[i] = sourceList[i];
        }
    }

    /**
    * Adds single item to the end of the array.
    */
	public static void AddToArray<T>(ref T[] source, T toAdd) {
        if (source==null) {
			Logger.Warn("AddToArray called with null array");
            return;
        }

        // Null items are silently not added, so the array length is unchanged.
        if (toAdd==null) {
			return;
        }

        int beforeAddLength = source.Length;
        Array.Resize(ref source, beforeAddLength+1);

        source[beforeAddLength] = toAdd;
    }

    /**
    * Appends new array to the end of the source array.
    */
	public static void AddToArray<T>(ref T[] source, T[] toAdd) {
        if (source==null) {
			Logger.Warn("AddToArray called with null array");
            return;
        }

		if (toAdd==null || toAdd.Length == 0) {
            return;
        }

        int beforeAddLength = source.Length;
        int afterAddLength = source.Length + toAdd.Length;
        Array.Resize(ref source, afterAddLength);

        Array.Copy(toAdd, 0, source, beforeAddLength, toAdd.Length);
    }

    /**
    * General array append. Avoid using, because it might create temporariy arrays on the fly. For example
    * if you pass a LINQ query.
    *  
    */
	public static void AddToArray<T>(ref T[] source, IEnumerable<T> toAdd) {
        if (toAdd!=null) {
            // A null source is still passed through, where the array overload logs and returns.
            AddToArray(ref source, toAdd.ToArray());
        }
    }

    /**
    * Appends list to the end of the array.
    */
	public static void AddToArray<T>(ref T[] source, List<T> toAdd) {
        if (source==null) {
			Logger.Warn("AddToArray called with null array");
            return;
        }

        if (toAdd==null || toAdd.Count == 0) {
            return;
        }

        Int32 beforeAddLength = source.Length;
        Int32 afterAddLength = source.Length + toAdd.Count;
        Array.Resize(ref source, afterAddLength);

        // Copies item by item because List has no direct Array.Copy into an existing array.
        for (int i=0, count=toAdd.Count; i<count; i++) {
            source[beforeAddLength+i] = toAdd[i];
        }
    }

    /**
    * New unlimited version working with arrays of orbitary type and inserting at any position (not just last)
    * 
    * @param array array to which to add a new object
    * @param newObject object to add to the array
    * @param position position in the array (if do not want to add at the end)
    **/
    public static System.Array InsertInArray(System.Array array, System.Object newObject, int position = -1) {
        //[1] we need to know the array type for a new array
        System.Type arrType = array.GetType().GetElementType();
         
        //[2] get the current array size
        int arrSize = array.GetLength(0);
         
        //[3] create a new destination array of the proper size
        System.Array destinationArray = System.Array.CreateInstance(arrType, arrSize + 1);
         
        //[4] position not specified - copy orginal to new and add a new object to the end
        if (position == -1) {
        //copy from source array to destination array
        array.CopyTo(destinationArray, 0);
        //put specific value at the end
        destinationArray.SetValue(newObject, arrSize);
        }      
        else {
            //[5]copy 1st array part before item in the specific position
            if (position > 0)
                System.Array.Copy(array, 0, destinationArray, 0, position);
             
            //[6]assign a new value to an item at the position
            destinationArray.SetValue(newObject, position);
             
            //[7]copy the rest of the old array, if it is not the last item missing
            if (position < arrSize) {
                //[7.1]assign the new object to the last position, overwritten by the copy below
                destinationArray.SetValue(newObject, arrSize);
                //[7.2]copy the reset of array
                System.Array.Copy(array, position, destinationArray, position + 1, arrSize - position);
            }
        }
     
       // The input array is never modified; callers must use the returned array. position must lie
       // between 0 and the array length, e.g. inserting x at 1 into {a,b} gives {a,x,b}.
       return destinationArray;
    }
}
