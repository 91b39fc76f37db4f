namespace lannevik.PCFW.MathParser
{
    /// <summary>
    /// abstract class for function sub classes that allows to call a function
    /// without knowing the number of arguments at compiletime
    /// </summary>
    public abstract class FctCaller<T>
    {
        /// <summary>
        /// parameters must hold at least ParamCount values; fixed-arity callers ignore extra values
        /// and throw IndexOutOfRangeException when too few are given.
        /// </summary>
        public abstract T Call(params T[] parameters);

        /// <summary>
        /// Returns -1 when the function accepts any number of arguments.
        /// </summary>
        public abstract int ParamCount { get; }
    }

    /// <summary>
    /// generic class that stores a function and provides the info
    /// about it's number of arguments
    /// </summary>
    public abstract class FctCaller<T, Fct> : FctCaller<T>
    {
        protected Fct fct;

        /// <summary>
        /// No null check here; a null delegate fails when Call invokes it.
        /// </summary>
        public FctCaller(Fct fct)
        {
            this.fct = fct;
        }
    }

    /// <summary>
    /// function subclass that stores one argument functions
    /// </summary>
    public class FctCaller1<T> : FctCaller<T, Fct<T>>
    {
        public FctCaller1(Fct<T> fct)
            : base(fct)
        { }

        public override T Call(params T[] parameters)
        {
            return fct(parameters[0]);
        }

        public override int ParamCount
        {
            get { return 1; }
        }
    }

    /// <summary>
    /// function subclass that stores two argument functions
    /// </summary>
    public class FctCaller2<T> : FctCaller<T, Fct2<T>>
    {
        public FctCaller2(Fct2<T> fct)
            : base(fct)
        { }

        public override T Call(params T[] parameters)
        {
            return fct(parameters[0], parameters[1]);
        }

        public override int ParamCount
        {
            get { return 2; }
        }
    }

    /// <summary>
    /// function subclass that stores variable argument functions
    /// </summary>
    public class FctCallerX<T> : FctCaller<T, FctX<T>>
    {
        public FctCallerX(FctX<T> fct)
            : base(fct)
        { }

        public override T Call(params T[] parameters)
        {
            // The whole array is passed on, so an empty argument list reaches the function
            // unchanged.
            return fct(parameters);
        }

        public override int ParamCount
        {
            get { return -1; }
        }
    }
}
