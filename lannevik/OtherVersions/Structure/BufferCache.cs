using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace lannevik.Structure
{
 /// <summary>
 /// Cache an class instance so we dont call the GC so often.
 /// </summary>
 public class BufferCache<T>
 {
  /// <summary>
  /// Cache size, how big can be the list of cached buffers
  /// </summary>
  private int                		capacity = 20;


  /// <summary>
  /// Configure buffer cach, just Set the capacity.
  /// </summary>
  /// <param name="Capacity"></param>
  public BufferCache(int Capacity) {
   // The capacity can be changed later. Each Push trims the list back to it.
   capacity = Capacity;
  }

  /// <summary>
  /// Number of cached buffers.
  /// </summary>
  public int Capacity { get => capacity; set => capacity = value;}

  /// <summary>
  /// List of buffered instances
  /// </summary>
  private List<T[]> cached = new List<T[]>();

  /// <summary>
  /// Add an arry to the list of cached instances.
  /// The list is kept sorted from small to large buffers.
  /// Trim cache list back to capacity by removing the smallest buffers.
  /// </summary>
  /// <param name="BufferToCache"></param>
  /// <returns></returns>
  public bool Push(T[] BufferToCache) {

   int Index;

   // Empty arrays are not cached, and false tells the caller so.
   if (BufferToCache.Length == 0)
   {
    return false;
   }

   //--- Add to List, trim, lock
   lock (cached) {

    //--- Find position for the cach index, link from small to large values
    for (Index = 0; Index < cached.Count; Index++) {

     // The list stays sorted by ascending length. Equal lengths keep their arrival order.
     if (cached[Index].Length > BufferToCache.Length) {

      break;   
     }
    }//For
    
     
    if (Index < cached.Count) {
     cached.Insert(Index, BufferToCache);
    } else {     
     cached.Add(BufferToCache);
    }//if .count

    //--- Limit cache size
    while(cached.Count > capacity) {
     // Index 0 holds the smallest buffer, so trimming drops the small ones first.
     cached.RemoveAt(0);
    }//While 

    //--- Notify system of usefull operation
    GC.Collect(3, GCCollectionMode.Optimized);

   }//with
   return true;
  } //function

  /// <summary>
  /// Take a cached buffer with at least MinBufferSize elements, or create a new one.
  /// </summary>
  /// <param name="MinBufferSize"></param>
  /// <returns></returns>
  public T[] Pop(int MinBufferSize) {

   int i;
   dynamic OutVar = null;

   //--- search for a instance not less than MinSize
   lock(cached) { 
    try {

     // Because the list is sorted, the first hit is the smallest buffer that fits.
     for(i = 0; i < cached.Count; i++) {
      if(cached[i].Length >= MinBufferSize) {
       OutVar = cached[i];
       cached.RemoveAt(i);
       break;
      }//if
     }//for
    } catch(Exception) { }//try .. for all
   }//lock

   //---
   if (OutVar == null)
   {
    // A new array has exactly MinBufferSize elements. Cached ones may be larger.
    OutVar = new T[MinBufferSize];
   }//if OutVar == null
   
   return (OutVar);
  }//func

  /// <summary>
  /// ⚠️Optimization note⚠️ if we cache our data perfectly, we will always find a instance if we using
  /// those functions. In this case we have to remove the searching for working with temporary data.
  /// </summary>
  /// <param name="MinBufferSize"></param>
  /// <param name="MaxBufferSize"></param>
  /// <returns></returns>
  public T[] Pop(int MinBufferSize, int MaxBufferSize) {
   
   int i;
   dynamic OutVar = null;

   //--- Fix inverted order
   Basic.Numeric.SwapMinMax(ref MinBufferSize, ref MaxBufferSize);

   //--- search for a instance between MinSize and MaxSize
   lock (cached) 
    for (i = 0; i < cached.Count; i++)
     if (cached[i].Length >= MinBufferSize && 
         cached[i].Length <= MaxBufferSize) 
     {
      OutVar = cached[i];
      cached.RemoveAt(i);
      break;
     }//if

   //---
   if (OutVar == null) {
    // When nothing is in range, a new array of the minimum size is returned.
    OutVar = new T[MinBufferSize];
   }//if
   
   return (OutVar);
  }//func

 }//class


}
