/*
 * Provides a Result type holding an integer state plus a value, where state 0 means success and
 * anything else means failure. Stack gives each thread its own last-in-first-out list of objects,
 * kept in one dictionary keyed by thread and guarded by a lock. The CommonA namespace holds
 * obsolete plain records for addresses, callers, mail addresses and persons.
 */
using System;

using lannevik.Framework;
using lannevik.Text;

namespace lannevik.Structure
{
  using Enum = System.Enum;
  /// <summary>
  /// A Result built with no arguments has state -1, so it reports Failed until a state is set.
  /// </summary>
  public class Result
  {

    private int          state_id  = -1; 
    public enum  States {Ok       = 0, 
                         Error    = -1}

    public object        Value = null; 
    
    public Result() { 
                    }
    public Result(int State)  
                    { state_id = State; 
                    }
    /// <summary>
    /// Supplying only a value marks the result as Ok.
    /// </summary>
    public Result(object Value) 
                    { state_id = 0;  
                      this.Value  = Value;   
                    }
    public Result(object Value, int State) 
                    { state_id = State;  
                      this.Value  = Value;    
                    }

    public T GetState<T>()
    {
     return Transform.TransformInt.IntToEnum<T>(state_id); 
    }

    /// <summary>
    /// Write-only; stores the integer value of the enum, so States.Error stores -1.
    /// </summary>
    public Enum State  { set { state_id = Transform.Enumeration.ToInt32(value); }}
    public bool Ok     { get { return state_id==0; }}
    public bool Failed { get { return state_id!=0; }}
    /// <summary>
    /// Allows codes other than those in States; any nonzero value counts as Failed.
    /// </summary>
    public int  ErrorState { get{ return state_id; } set { state_id = value; }}
  }

  /// <summary>
  /// Index 0 of each thread's list is the top, so pushing A then B and popping returns B, then A.
  /// </summary>
  public static class Stack
  {private static System.Collections.Generic.Dictionary<System.Threading.Thread, System.Collections.Generic.List<Object> > stack_list = new System.Collections.Generic.Dictionary<System.Threading.Thread, System.Collections.Generic.List<Object> >();

   public static void PushToStack(this Object Value)
   {
    System.Threading.Thread caller = System.Threading.Thread.CurrentThread; // Calling Thread

    lock (stack_list)
    {
    // The first push from a thread creates its list.
    if (!stack_list.ContainsKey(caller)) stack_list.Add(caller, new System.Collections.Generic.List<Object>() ); 

    stack_list[caller].Insert(0, Value); 
    }
   }

   public static void PopFromStack(out Object Value)
   {
    System.Threading.Thread caller = System.Threading.Thread.CurrentThread; // Calling Thread

    lock (stack_list)
    {
    // Popping on a thread with nothing pushed throws KeyNotFoundException, since that thread has
    // no entry.
    Value = stack_list[caller][0]; 
    stack_list[caller].RemoveAt(0); 
    // Drops the entry once empty so threads with no pending items do not stay in the dictionary.
    if (stack_list[caller].Count == 0) stack_list.Remove(caller); 
    }
   }

   public static Object PopFromStack()
   {
    Object result; 
    System.Threading.Thread caller = System.Threading.Thread.CurrentThread; // Calling Thread

    lock (stack_list)
    {
    result = stack_list[caller][0]; 
    stack_list[caller].RemoveAt(0);
    if (stack_list[caller].Count == 0) stack_list.Remove(caller);
    }
    return result; 
   }

  }
}

namespace lannevik.Structure.CommonA
{
    [Obsolete("Verwenden Sie: lannevik.Structure.Address")]
    public class Address
    {
     public   string   CountryCode;        // normaly 2 chars
     public   string   PostalCode;
     public   string   City;
     public   string   Street;
     public   string   Additional;         //  c/o, Postfach, etc. 

     /// <summary>
     /// A null Street, PostalCode or City makes Trim throw, and the catch returns what was built so
     /// far; Street "Main St" with PostalCode null gives "Main St, ".
     /// </summary>
     public   string   Text
     { get {
           string result = ""; 
           try
           {
            result = result + Street.Trim();  
            result = result + ", ";
            result = result + PostalCode.Trim();
            result = result + " ";  
            result = result + City.Trim();
           }
           catch (Exception)
           {}
           return result;
           }
     }

     /// <summary>
     /// Unlike Text there is no catch here, so a null Street, PostalCode or City throws from Trim.
     /// </summary>
     public override String ToString() 
     {TextBuilder stb = new TextBuilder();
      stb.Concat(", ",
                 Street.Trim(),
                 PostalCode.Trim(),
                 City.Trim()); 
      return stb.ToString();
     }
    }

    [Obsolete("Verwenden Sie: noch nicht definiert")]
    public class CallerInfo
    {
     public   string  Subscriber; 
     public   int     TechnicalType; 
     public   int     SocialType;

     private bool IsSame(CallerInfo right)
     {
      // True only when subscriber, technical type and social type all match.
      bool result = true; 
      result = result && this.Subscriber == right.Subscriber;      
      result = result && this.TechnicalType == right.TechnicalType;      
      result = result && this.SocialType == right.SocialType;      
      return result; 
     }

    }

    [Obsolete("Verwenden Sie: noch nicht definiert")]
    public class MailAdress
    {
     public  string MailAddress;
     public  int    SocialType; 

     /// <summary>
     /// Starts with an empty address and social type 0.
     /// </summary>
     public MailAdress() {MailAddress="";  SocialType=0;}
     public MailAdress(string Address, int SoType) {MailAddress=Address;  SocialType=SoType;}
    }

    [Obsolete("Verwenden Sie: lannevik.biz.Person.PersonRecord")]
    public class Person
    {
     public  int      GenderType;   
     
     public  string   FrontName;
     public  string   MiddleNames;
     public  string   RearName;

     /// <summary>
     /// When left unset, both dates hold DateTime.MinValue.
     /// </summary>
     public  DateTime Birth;
     public  DateTime Death;
    }
}
