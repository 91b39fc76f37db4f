/*
 * Converts an object to a BsonDocument with a ClassToMappingDispatcher built on a
 * MongoToMappingInterface, either through a long-lived instance or through a one-off static call.
 */
using lannevik.Database;
using lannevik.Dispatcher;
using MongoDB.Bson;

namespace lannevik.Transform
{
  public class NetToMongo
  {
    ClassToMappingDispatcher<BsonDocument, BsonValue, MongoToMappingInterface> type_dispatcher;
    MongoToMappingInterface mongo_to_mapping = new MongoToMappingInterface();

    public NetToMongo()
    {
      type_dispatcher = new ClassToMappingDispatcher<BsonDocument, BsonValue, MongoToMappingInterface>( mongo_to_mapping );
    }

    public BsonDocument As( object obj )
    {
      BsonDocument bsonDocument;
      // Each instance has one shared dispatcher, so concurrent As calls on the same instance run
      // one at a time.
      lock(type_dispatcher)
        bsonDocument = type_dispatcher.TypeDispatcher<BsonDocument>( obj );
      return bsonDocument;
    }

    public static BsonDocument Get( object obj )
    {
      // A new dispatcher for each call shares nothing between calls, so no lock is needed, but it
      // is rebuilt every time.
      ClassToMappingDispatcher<BsonDocument, BsonValue, MongoToMappingInterface> type_dispatcher = new ClassToMappingDispatcher<BsonDocument, BsonValue, MongoToMappingInterface>( new MongoToMappingInterface() );
      return type_dispatcher.TypeDispatcher<BsonDocument>( obj );
    }
  }
}
