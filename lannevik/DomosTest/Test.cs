/*
 * Exercises the document store end to end: the constructor empties the temporary folder, then
 * StoreDocuments creates a store file, adds a collection with a string index on UID, and times
 * storing 1024 documents. It then disconnects, reopens the same file and looks up one document by
 * UID.
 */
namespace DomosTest
{
	using lannevik.Database;
	using lannevik.IO;
	using lannevik.Types;
	using lannevik.Universal;
	
	public class TestData:RecordBase
	{
		public string	Name					=	"Name";
		public int 		Age						=	100;
	}
	
	public class Test{
		public Test()
		{
			// Deletes every *.domos* file in the temporary folder, so each run starts from an empty
			// store.
			Clear();			
		}
		
		public void Clear()
		{
			File.DeleteFiles
			(
				SpecialPathes.TmpPath,
				"*.domos*"
			);
		}
		
		public void StoreDocuments()
		{
			PureDoMOS		D;
			long			ColID;
			DomosDocument	Packet	=	null;
			TestData 		Obj		=	new TestData();
			
			Packet	=	new DomosDocument("StoreDocuments",new TestData());

			D	=	new PureDoMOS
				(
					SpecialPathes.TmpPath + "store.domos",
					false
				);
			D.Connect("StoreDocuments",PureDoMOS.ConnectModes.CreateNewIfNotExists);
			
			ColID	=	D.AddCollection("StoreDocuments");
			D.AddIndex
			(
				ColID,
				new PureDoMOS.FieldNameAndType[]{new PureDoMOS.FieldNameAndType("UID",typeof(string))}
			);
			
			RuntimeWatch.Start("StoreDocuments");
			
			// One TestData instance is changed on each pass, so every document gets
			// Name0..Name1023 and UID0..UID1023.
			for(int ii=0;ii<1024;ii++)
			{
				Obj.Name	=	"Name"+ii.ToString();
				Obj.UID		=	"UID"+ii.ToString();
				Packet		=	new DomosDocument("StoreDocuments",Obj);
				Packet.Id	=	ii;

				D.StoreDocument(ColID,Packet);
			}
			RuntimeWatch.Mark("StoreDocuments");
			
			D.Disconnect(CommonStatus.CompactIndices);
			RuntimeWatch.Stop("Disconnect");
			
			var	Marks	=	RuntimeWatch.Marks;
			
			D	=	new PureDoMOS
				(
					SpecialPathes.TmpPath + "store.domos",
					false
				);

			D.Connect("StoreDocuments",PureDoMOS.ConnectModes.CreateNewIfNotExists);
			// "UID101" was stored when ii was 101, so the lookup targets the document with Id 101.
			var	Res	=	D.GetOne<TestData>("StoreDocuments","UID","UID101");
			Obj		=	Res.Item2;
			D.Disconnect(CommonStatus.CompactIndices);
		}
	}
}
