/*
 * Loads and saves images for the anchors database through stored procedures, keeping a ring of 20
 * cached copies so that a repeat lookup by id needs no query. GetImageInformations checks the
 * cache, then reads the metadata and the raw bytes in blocks, rebuilds a Bitmap and caches a copy.
 * AddImageInfo inserts the metadata in a transaction and caches it on commit, while
 * UpdateImageRawData sends the pixels separately, re-encoded as JPEG. Every database call is
 * wrapped in Start_AnchorsDefinitionDBResume and Stop_AnchorsDefinitionDBResume on the shared
 * controller's connection, and SqlExceptions go to DialogDBTransactionWait, which decides whether
 * they count as errors.
 */
namespace MShapeGUI
{
	using System;
	using System.Data.SqlClient;
	
	using System.IO;
	using System.Drawing;
	using System.Collections;

	public class DBControllerImages
	{
       /// <summary>
       /// Slots hold DataAnchorImage copies or null. AddToCache writes by index, so it relies on
       /// InitializeCache having filled every slot.
       /// </summary>
       private ArrayList  cacheImage;
       private int max_size_cache = 20;
       /// <summary>
       /// Index of the next slot to overwrite. It wraps at max_size_cache, so the oldest added
       /// entry is replaced first, whether or not it was looked up recently.
       /// </summary>
       private int num_current_add;
       
       private DBControllerAnchorsDefinition DBController;
    
       public DBControllerImages()
       {
            DBController = DBControllerAnchorsDefinition.Instance();
            cacheImage = new ArrayList();
            // The field initializer has already set max_size_cache to 20 at this point, so this
            // creates 20 null slots.
            InitializeCache();
            max_size_cache = 20;
            num_current_add = 0;
       }
    
       /// <summary>
       /// Re-encodes the image as JPEG whatever its source format, so the stored raw data is JPEG
       /// bytes rather than the original file.
       /// </summary>
       protected static byte[]  ReadImage2ByteArray(Image image)
       {
            MemoryStream inStream = null;
            inStream = new MemoryStream();
            image.Save(inStream,System.Drawing.Imaging.ImageFormat.Jpeg);
            byte[] data = inStream.ToArray();      
            return(data);
       }

	   /// <summary>
	   /// Empties the list, releasing each held image, then adds max_size_cache nulls so that slot
	   /// indexes 0 to max_size_cache-1 exist.
	   /// </summary>
	   public void InitializeCache()
       {
            CleanCache();
                        
            for(int i=0; i<max_size_cache; i++)
            {
                cacheImage.Add(null);
            }
       }
    
       /// <summary>
       /// Scans the slots in order for a matching id and clones a match that has a loaded image
       /// into the caller's object. Entries whose image is null do not count as hits.
       /// </summary>
       public bool SearchInCache(DataAnchorImage ADefDataImage)
       {            
            DataAnchorImage da;
            int i;
            
            bool isfound = false;
            
            if(ADefDataImage != null)
            {
		        for(i=0; i<cacheImage.Count && !isfound; i++)
		        {
		            da = (DataAnchorImage)cacheImage[i];
		            if(da != null && da.GetId() == ADefDataImage.GetId() && da.GetImage() != null)
		            {
		                ADefDataImage.Clone(da);
		                isfound = true;
		            }
		        }
		    }
            return(isfound);
       }
    
       public void AddToCache(DataAnchorImage ADefDataImage)
       {
            DataAnchorImage da = null;
            DataAnchorImage newda = null;

            // Once the list is at full size, the slot about to be reused may still hold an entry,
            // and that entry's image is released before it is replaced.
            if(cacheImage.Count == max_size_cache)
            {
                da =(DataAnchorImage)cacheImage[num_current_add];
                if(da != null)
                {
                    da.ReleaseImage();
                    cacheImage[num_current_add] = null;
                }
            }
            
            // A new DataAnchorImage built from the caller's object is cached and marked
            // unmodified. With 20 slots, the 21st add lands in slot 0 and leaves num_current_add
            // at 1.
            newda = new DataAnchorImage(ADefDataImage);
            newda.SetbModified(false);
            cacheImage[num_current_add] = newda;
            num_current_add = (num_current_add+1) % max_size_cache;
       }

       public void CleanCache()
       {
            int i;
            DataAnchorImage da = null; 

            for(i=0; i<cacheImage.Count; i++)
            {
                da =(DataAnchorImage)cacheImage[i];
                if(da != null)
                {
                    da.ReleaseImage();               
                    cacheImage[i] = null;
                }
            }            
            cacheImage.Clear();  
       }
	   
       /// <summary>
       /// On a cache hit the object is filled by Clone with no query. On a miss, the metadata is
       /// read (the last row wins, and NULL columns leave fields unchanged), then GetImageRawData
       /// runs its own query and the result is cached.
       /// </summary>
       public void GetImageInformations(DataAnchorImage ADefDataImage)
       {
            SqlDataReader dtr=null;
            SqlCommand command=null;
			
            dtr = null;
            
            bool iserror;
            
            if(!SearchInCache(ADefDataImage) && ADefDataImage != null)
            {
                DBController.Start_AnchorsDefinitionDBResume();
            
                command = new SqlCommand();
                command.CommandText = "dbo.[AT_GetImageInfo]";
                command.CommandType = System.Data.CommandType.StoredProcedure;
	
                command.Parameters.Add("@IdImage",System.Data.SqlDbType.Int,4).Value = ADefDataImage.GetId();
                command.Connection = DBController.GetAnchorsDefinitionConnection();
            
		        iserror = false;
		        try
		        {
		            dtr = command.ExecuteReader();
		        }
		        catch(SqlException exp)
		        {       
		            iserror = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(exp);
		        }
		        
		        if(!iserror && dtr != null)
		        {  
		            while (dtr.Read())
		            {
		                if (!dtr.IsDBNull(0))
		                {
		                    ADefDataImage.SetName(dtr.GetString(0));
		                }
		                if (!dtr.IsDBNull(1))
		                {
		                    ADefDataImage.SetExtension(dtr.GetString(1));
		                }
		                if (!dtr.IsDBNull(2))
		                {
		                    ADefDataImage.GetSize().Width = dtr.GetInt32(2);
		                }
		                if (!dtr.IsDBNull(3))
		                {
		                    ADefDataImage.GetSize().Height = dtr.GetInt32(3);
		                }
		                if (!dtr.IsDBNull(4))
		                {
		                    ADefDataImage.m_RawSize = dtr.GetInt32(4);
		                }
		            }
		        }
		        
                if(dtr != null)
                {
                    dtr.Close();
                }
                DBController.Stop_AnchorsDefinitionDBResume();
		        // Called only after this reader is closed, because GetImageRawData opens another
		        // reader on the same connection.
		        GetImageRawData(ADefDataImage);
                AddToCache(ADefDataImage);
            }
       }

       /// <summary>
       /// Reads column 0 of the raw-data row in 10240-byte blocks and sets the decoded image on the
       /// object. A NULL column or a failed query leaves the image as it was.
       /// </summary>
       public void GetImageRawData(DataAnchorImage ADefDataImage)
       {
            BinaryWriter bw;
            SqlDataReader dtr=null;
            SqlCommand command=null;

			int iMaxBlockSize,iOffset;
			
			long retval; 		

			byte[] bOutByte=null;
			MemoryStream outStream=null;
			bool iserror;
			
			bOutByte = null;
			outStream = null;
			bw = null;
			if(ADefDataImage != null)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				
				command = new SqlCommand();
				command.CommandText = "dbo.[AT_GetImageRawData]";
				command.CommandType = System.Data.CommandType.StoredProcedure;
				
				command.Parameters.Add("@IdImage",System.Data.SqlDbType.Int,4).Value = ADefDataImage.GetId();
				command.Connection = DBController.GetAnchorsDefinitionConnection();


				iserror = false;
				try
				{
					dtr = command.ExecuteReader();
				}
				catch(SqlException exp)
				{       
					iserror = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(exp);
				}
				
				if(!iserror && dtr != null)
				{  
					while (dtr.Read())
					{
					    if (!dtr.IsDBNull(0))
					    {
					        iMaxBlockSize = 10240; // Bytes tranfered at one time
					        bOutByte = new byte[iMaxBlockSize];
					        iOffset = 0;
					        outStream = new MemoryStream();
					        bw = new System.IO.BinaryWriter(outStream);
					        // Starting lower bound
					        iOffset = 0;
					        // reads first set
					        retval = dtr.GetBytes(0, iOffset, bOutByte, 0, iMaxBlockSize);
					        // continue until no data is left
					        while (retval == iMaxBlockSize)
					        {
					            // Each pass writes one full block. A 25000-byte blob reads 10240,
					            // 10240 and then 4520 bytes, and that last partial block is
					            // written after the loop. When the size is an exact multiple of
					            // the block, the final read returns 0 and nothing more is written.
					            bw.Write(bOutByte);
					            bw.Flush();
					            // Reset the starting byte for the new BLOB transfer
					            iOffset += iMaxBlockSize;
					            retval = dtr.GetBytes(0, iOffset, bOutByte, 0, iMaxBlockSize);
					        }
					        // Write the remaining buffer
					        bw.Write(bOutByte,0,(int)retval);
					        bw.Flush();
					       // Build the image from the byte[], read from its start; the copy keeps no
					       // hold on the stream closed below. Raw data that is no picture leaves the
					       // image unset.
					       outStream.Position = 0;
					       try
					       {
					          using (Image streamimage = Image.FromStream(outStream))
					          {
					             ADefDataImage.SetImage(new Bitmap(streamimage));
					          }
					       }
					       catch(ArgumentException)
					       {
					       }
					       bw.Close();
					       outStream.Close();
					    }
					    
			    	}
			    }
       
			    if(dtr != null)
			    {
			        dtr.Close();
			    }
			    DBController.Stop_AnchorsDefinitionDBResume();
			}
		}
       
       /// <summary>
       /// Inserts only the metadata (name, extension, size and raw size) in a transaction and sets
       /// the id the procedure returns. The pixel data goes through UpdateImageRawData.
       /// </summary>
       public bool AddImageInfo(DataAnchorImage ADefDataImage)
       {
            SqlCommand command=null;
            bool iserror;

            if(ADefDataImage != null)
            {
                DBController.Start_AnchorsDefinitionDBResume();
                DBController.BeginDBConnectionTransaction();
                
                command = new SqlCommand();
                command.CommandText = "dbo.[AT_AddImageInfo]";
                command.CommandType = System.Data.CommandType.StoredProcedure;
            				
                command.Parameters.Add("@Filename",System.Data.SqlDbType.VarChar,255).Value = ADefDataImage.GetName();
                command.Parameters.Add("@Extension",System.Data.SqlDbType.VarChar,255).Value = ADefDataImage.GetExtension();
                command.Parameters.Add("@Width",System.Data.SqlDbType.Int,4).Value = ADefDataImage.GetSize().Width;
                command.Parameters.Add("@Height",System.Data.SqlDbType.Int,4).Value = ADefDataImage.GetSize().Height;
                command.Parameters.Add("@RawSize",System.Data.SqlDbType.Int,4).Value = ADefDataImage.m_RawSize;
                command.Connection = DBController.GetAnchorsDefinitionConnection();
                
                DBController.SetToCommandDBConnectionTransaction(command);
                iserror = false;
                try
                {
                    ADefDataImage.SetId(Convert.ToInt32(command.ExecuteScalar().ToString()));
                }
                catch(SqlException exp)
                {       
                  iserror = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(exp);
                }
             
                
                if(!iserror)
                {
                    DBController.CommitDBConnectionTransaction();
                    // Cached only after the commit, so the copy carries the new id. On rollback
                    // nothing is cached.
                    AddToCache(ADefDataImage);
                }
                else
                {
                    DBController.RollbackDBConnectionTransaction();
                }

                DBController.Stop_AnchorsDefinitionDBResume();
            
                return((iserror)?false:true);

            }
            return false;            
       }
       
       /// <summary>
       /// Sends the image as JPEG bytes for the object's id, with no transaction. iserror starts
       /// out true, so a null object returns false.
       /// </summary>
       public bool UpdateImageRawData(DataAnchorImage ADefDataImage)
       {
            SqlCommand command=null;
            
            bool iserror;
            
            iserror = true;
            if(ADefDataImage != null)
            {
                DBController.Start_AnchorsDefinitionDBResume();
                
                command = new SqlCommand();
                command.CommandText = "dbo.[AT_UpdateImageRawData]";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                
                command.Parameters.Add("@IdImage",System.Data.SqlDbType.Int,4).Value = ADefDataImage.GetId();
                // GetImage() must return a non-null Image here, since ReadImage2ByteArray calls
                // Save on it.
                command.Parameters.Add("@RawData",System.Data.SqlDbType.VarBinary,Int32.MaxValue).Value = ReadImage2ByteArray(ADefDataImage.GetImage());
                command.Connection = DBController.GetAnchorsDefinitionConnection();
                
                iserror = false;
                try
                {
                    command.ExecuteNonQuery();
                }
                catch(SqlException exp)
                {       
                    iserror = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(exp);
                }
                
                DBController.Stop_AnchorsDefinitionDBResume();
            }       
            return((iserror)?false:true);
       }
   }
}
