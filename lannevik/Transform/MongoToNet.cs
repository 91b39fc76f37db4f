/*
 * Turns BsonDocument values into new .NET objects of a requested type by handing them to a
 * ClassToInstanceDispatcher configured with a MongoToInstanceInterface. The instance methods share
 * one dispatcher built in the constructor and take a lock on it, so calls on the same MongoToNet
 * run one at a time. The static Get methods build a fresh dispatcher per call and share nothing. A
 * null document gives default(T) from the generic forms but a newly created instance from the Type
 * forms.
 */
using System;
using MongoDB.Bson;
using lannevik.Dispatcher;
using lannevik.Database;

namespace lannevik.Transform
{
    /**************************************************************************************/
    public class MongoToNet
    {
        private readonly MongoToInstanceInterface mongo_to_instance = new MongoToInstanceInterface();
        /// <summary>
        /// One dispatcher per MongoToNet, created around mongo_to_instance and reused by both As
        /// overloads.
        /// </summary>
        private readonly ClassToInstanceDispatcher<BsonDocument, BsonValue, MongoToInstanceInterface> type_dispatcher;

        public MongoToNet()
        {
             type_dispatcher = new ClassToInstanceDispatcher<BsonDocument, BsonValue, MongoToInstanceInterface>(mongo_to_instance);
        }
        public T As <T>(BsonDocument Doc)
        {// as T new instance
            if (Doc ==null)
            {
                return default(T);
            }
            T X;
            // Locks the dispatcher object itself, so concurrent As calls on one MongoToNet are
            // serialized.
            lock (type_dispatcher)
            {
                X = type_dispatcher.TypeDispatcher<T>(Doc);
            }
            return X;
        }
        public static T Get <T>(BsonDocument Doc)
        {// as T new instance
            if (Doc == null)
            {
                return default(T);
            }
            // Built per call, so no lock is needed, at the cost of a new dispatcher each time.
            ClassToInstanceDispatcher<BsonDocument, BsonValue, MongoToInstanceInterface> type_dispatcher = 
                new ClassToInstanceDispatcher<BsonDocument, BsonValue, MongoToInstanceInterface>(new MongoToInstanceInterface());
            return type_dispatcher.TypeDispatcher<T>(Doc);
        }
        public object As (Type TypeOf, BsonDocument Doc)
        {// as TypeOf new instance
            if (Doc == null)
            {
                // Requires a public parameterless constructor on TypeOf; otherwise
                // Activator.CreateInstance throws.
                return Activator.CreateInstance(TypeOf);
            }
            object X;
            lock (type_dispatcher)
            {
                X = type_dispatcher.TypeDispatcher(Doc, TypeOf);
            }
            return X;
        }
        public static object Get(Type TheType, BsonDocument Doc)
        {// T new instance
            if (Doc == null)
            {
                return Activator.CreateInstance(TheType);
            }
            ClassToInstanceDispatcher<BsonDocument, BsonValue, MongoToInstanceInterface> type_dispatcher =
                new ClassToInstanceDispatcher<BsonDocument, BsonValue, MongoToInstanceInterface>(new MongoToInstanceInterface());
            return type_dispatcher.TypeDispatcher(Doc, TheType);
        }
    }
}
