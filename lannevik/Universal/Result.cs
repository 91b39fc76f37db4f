/*
 * Carries an operation's status as an int, usually a CommonStatus value, together with an optional
 * value of type T. Result is the object-valued form. Bool constructors map true to CommonStatus.Ok
 * and false to CommonStatus.FailedOnErrors. The CommonStatus and GetState accessors convert the
 * stored int back to an enum.
 */
using System;
using static lannevik.Transform.TransformInt;
using static lannevik.Transform.Enumeration;


namespace lannevik.Universal
{
    [Serializable]
    public class Result : Result<object>
    {
        public Result(int State) : base(State)
        {
        }
        public Result(bool State) : base(State)
        {
        }
        public Result(CommonStatus State) : base(State)
        {
        }
        public Result(object Value, CommonStatus State) : base(State)
        {
            this.Value = Value;
        }
        public Result(object Value, bool State) : base(State)
        {
            this.Value = Value;
        }
    }

    [Serializable]
    public class Result<T>
    {
        const int okay_state = (int)CommonStatus.Ok;
        const int error_state = (int)CommonStatus.FailedOnErrors;

        public T Value;
        /// <summary>
        /// Starts as error_state, but every constructor then sets it.
        /// </summary>
        int state = error_state;

        public Result(int State)
            => state = State;
        public Result(bool State)
        {
            if (State)
                state = okay_state;
            else
                state = error_state;
        }
        public Result(CommonStatus State)
            => state = State.ToInt32();
        public Result(T Value)
        {
            state = okay_state;
            this.Value = Value;
        }
        public Result(T Value, int State)
        {
            state = State;
            this.Value = Value;
        }
        public Result(T Value, CommonStatus State)
        {
            state = (int)State;
            this.Value = Value;
        }
        public Result(T Value, bool State) : this(State)
        {
            this.Value = Value;
        }

        public Tx GetState<Tx>()
            => state.IntToEnum<Tx>();

        /// <summary>
        /// Ok is true only for okay_state, so a status that is neither Ok nor FailedOnErrors reads
        /// Failed and Status both true.
        /// </summary>
        public bool Ok => state == okay_state;
        public bool Failed => (state != okay_state);

        /// <summary>
        /// Status is false only for error_state, so any other error state still reads true.
        /// </summary>
        public bool Status
        { 
            get => !(state == error_state);
            // False stores error_state and true stores okay_state, replacing any other status.
            set
            {
                state = error_state;
                if (value)
                    state = okay_state;
            }
        }
        /// <summary>
        /// Accepts any int, including values that CommonStatus has no member for.
        /// </summary>
        public int ErrorState { get => state; set => state = value; } 

        public CommonStatus CommonStatus 
        { 
            get => state.IntToEnum<CommonStatus>();
            set => state = value.ToInt32();
        }

        /// <summary>
        /// With CommonStatus.Ok and Value 42 this yields "Ok : 42". A null Value leaves the part
        /// after the colon empty.
        /// </summary>
        public override string ToString()
            => $"{CommonStatus.ToString()} : {Value?.ToString()}";
        /// <summary>
        /// Takes a boxed int status rather than another Result and compares it with state.
        /// GetHashCode returns the same int.
        /// </summary>
        public override bool Equals(object State)
            => state == (int)State;
        public override int GetHashCode()
            => state;
    }

}
