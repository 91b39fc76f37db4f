/*
 * Pairs a value with a long SelfPosition; KeyValuesListIndex stores each value's stream record
 * offset there so its marker byte can be rewritten.
 */
namespace lannevik.Database.PersistentIndex
{
    public abstract class SelfieBase{}
    public class Selfie<TValue> : SelfieBase
    {
        public long SelfPosition;

        public TValue Value;

        public Selfie(
            TValue Value,
            long SelfPosition = default
            )
        {
            this.SelfPosition = SelfPosition;

            this.Value = Value;
        }
    }
}
