/*
 * Holds one anchor definition: a type name, a deprecation status and four parts (description,
 * image, male point, female point), each of which can exist as an own object and as an inherited
 * one. Most readers prefer the own part and fall back to the inherited one, so an anchor shows
 * inherited data until it gets its own. The Set...Informations methods and SetDecription create an
 * own part on demand and mark it and the definition modified, while the Remove methods release and
 * drop only the own part. Two completeness checks apply the fallback in different ways, and Clone
 * copies every part into new objects.
 */
namespace MShapeGUI {

   using System;
   using System.Drawing;

   /// <summary>
   /// Summary description for DataAnchorDefinition.
   /// </summary>
   public class DataAnchorDefinition : DataAnchorBase {
      /// <summary>
      /// Each own part may be null, which means the inherited part of the same kind applies;
      /// inherited parts are only read or flagged in this class, never released.
      /// </summary>
      private 	string 					m_TypeName;
      private 	DataAnchorDescription 	m_DescriptionData;
      private 	DataAnchorDescription 	m_InheritDescriptionData;
      private 	DataAnchorImage			m_ImageData;
      private 	DataAnchorImage			m_InheritImageData;
      private	DataAnchorImagePoints	m_ImagePointMaleData;
      private	DataAnchorImagePoints	m_InheritImagePointMaleData;
      private	DataAnchorImagePoints	m_ImagePointFemaleData;
      private	DataAnchorImagePoints	m_InheritImagePointFemaleData;
      /// <summary>
      /// 0 means not deprecated, and both completeness checks require 0.
      /// </summary>
      private	int						m_DeprecatedStatus;

      public DataAnchorDefinition() {
         m_TypeName                    = null;
         m_DescriptionData             = null;
         m_InheritDescriptionData      = null; 
         m_ImageData                   = null; 
         m_InheritImageData            = null; 
         m_ImagePointMaleData          = null; 
         m_InheritImagePointMaleData   = null; 
         m_ImagePointFemaleData        = null; 
         m_InheritImagePointFemaleData = null; 
         m_DeprecatedStatus			   = 0;
      		
      }

      /// <summary>
      /// Fields start at null and 0, as the language zeroes them, and Clone then copies every
      /// non-null part of dataFrom; a null dataFrom leaves them that way, after base.Clone has been
      /// called with it.
      /// </summary>
      public DataAnchorDefinition(DataAnchorDefinition dataFrom) {
         Clone(dataFrom);
      }
   		
      /// <summary>
      /// Stricter than IsComplete: every inherited part must exist and be complete, own parts are
      /// checked only when present, the type name must be set and the status must be 0. For
      /// example, an anchor with a complete own image but no inherited image fails here yet passes
      /// IsComplete.
      /// </summary>
      public bool IsCompleteWithInherit() {
         bool b = true;

         b = b && ( m_TypeName!=null );

         if ( m_DescriptionData!=null ) {
            // A single & still calls IsComplete when b is already false; for bools the result is
            // the same as with &&.
            b = b & m_DescriptionData.IsComplete();
         }

         if ( m_InheritDescriptionData==null ) {
            // A missing inherited part fails this check regardless of the own part.
            b = b && false; 
         } else {
            b = b & m_InheritDescriptionData.IsComplete();
         }

         // The own image is checked only when present and the inherited image is always required;
         // the same pattern repeats for the male and female points.
         if ( m_ImageData!=null ) {
            b = b & m_ImageData.IsComplete();
         }

         if ( m_InheritImageData==null ) {
            b = b && false; 
         } else {
            b = b & m_InheritImageData.IsComplete();
         }

         if ( m_ImagePointMaleData!=null ) {
            b = b & m_ImagePointMaleData.IsComplete();
         }

         if ( m_InheritImagePointMaleData==null ) {
            b = b && false; 
         } else {
            b = b & m_InheritImagePointMaleData.IsComplete();
         }

         if ( m_ImagePointFemaleData!=null ) {
            b = b & m_ImagePointFemaleData.IsComplete();
         }

         if ( m_InheritImagePointFemaleData==null ) {
            b = b && false; 
         } else {
            b = b & m_InheritImagePointFemaleData.IsComplete();
         }

         // A status other than 0 fails the whole check, whatever the parts say.
         b = b && ( m_DeprecatedStatus == 0 );
		

         return b;
      }

      /// <summary>
      /// For each part, the own object decides when it is present, and the inherited one only when
      /// the own one is absent; a part with neither fails. So an incomplete own description fails
      /// even when the inherited one is complete.
      /// </summary>
      public override bool IsComplete() {
         bool b = true;

         b = b && ( m_TypeName!=null );

         if ( m_DescriptionData==null ) {
            if( (m_InheritDescriptionData==null)) {
               b = b && false; 
            } else {
               b = b & m_InheritDescriptionData.IsComplete();
            }

         } else {
            b = b & m_DescriptionData.IsComplete();
         }

         // An own image hides the inherited one entirely, even when the inherited one is complete
         // and the own one is not.
         if ( m_ImageData==null ) {
            if( (m_InheritImageData==null)) {
               b = b && false; 
            } else {
               b = b & m_InheritImageData.IsComplete();
            }

         } else {
            b = b & m_ImageData.IsComplete();
         }

         if ( m_ImagePointMaleData==null ) {
            if( (m_InheritImagePointMaleData==null)) {
               b = b && false; 
            } else {
               b = b & m_InheritImagePointMaleData.IsComplete();
            }

         } else {
            b = b & m_ImagePointMaleData.IsComplete();
         }

         if ( m_ImagePointFemaleData==null ) {
            if( (m_InheritImagePointFemaleData==null)) {
               b = b && false; 
            } else {
               b = b & m_InheritImagePointFemaleData.IsComplete();
            }

         } else {
            b = b & m_ImagePointFemaleData.IsComplete();
         }

         b = b && ( m_DeprecatedStatus == 0 );

         return b;
      }

      /// <summary>
      /// Only non-null fields of dataFrom are copied, so a field already set on this object
      /// survives where the source holds null. Parts are rebuilt through their copy constructors,
      /// so the two definitions do not share part objects.
      /// </summary>
      public virtual void Clone(DataAnchorDefinition dataFrom) {
         base.Clone(dataFrom);
         if (dataFrom!=null) {

            if(dataFrom.m_TypeName!=null) {
               m_TypeName = dataFrom.m_TypeName;
            } 

            if(dataFrom.m_DescriptionData!=null) {
               m_DescriptionData = new DataAnchorDescription(dataFrom.m_DescriptionData);
            } 

            if(dataFrom.m_InheritDescriptionData!=null) {
               m_InheritDescriptionData = new DataAnchorDescription(dataFrom.m_InheritDescriptionData);
            }

            if(dataFrom.m_ImageData!=null) {
               m_ImageData = new DataAnchorImage(dataFrom.m_ImageData);
            } 

            if(dataFrom.m_InheritImageData!=null) {
               m_InheritImageData = new DataAnchorImage(dataFrom.m_InheritImageData);
            }

            if(dataFrom.m_ImagePointMaleData!=null) {
               m_ImagePointMaleData = new DataAnchorImagePoints(dataFrom.m_ImagePointMaleData);
            } 

            if(dataFrom.m_InheritImagePointMaleData!=null) {
               m_InheritImagePointMaleData = new DataAnchorImagePoints(dataFrom.m_InheritImagePointMaleData);
            }

            if(dataFrom.m_ImagePointFemaleData!=null) {
               m_ImagePointFemaleData = new DataAnchorImagePoints(dataFrom.m_ImagePointFemaleData);
            } 

            if(dataFrom.m_InheritImagePointFemaleData!=null) {
               m_InheritImagePointFemaleData = new DataAnchorImagePoints(dataFrom.m_InheritImagePointFemaleData);
            }
            // The status is copied unconditionally, even when it is 0.
            m_DeprecatedStatus=dataFrom.m_DeprecatedStatus;
         }
      }

      public string GetTypeName() {
         return(m_TypeName);
      }

      public DataAnchorDescription GetDescriptionData() {
         return (m_DescriptionData);
      }

      public DataAnchorDescription GetInheritDescriptionData() {
         return (m_InheritDescriptionData);
      }

      public DataAnchorImage GetImageData() {
         return (m_ImageData);
      }

      public DataAnchorImage GetInheritImageData() {
         return (m_InheritImageData);
      }

      public int GetDeprecatedStatus() {
         return (m_DeprecatedStatus);
      }

      public DataAnchorImagePoints GetImagePointMaleData() {
         return (m_ImagePointMaleData);
      }

      public DataAnchorImagePoints GetInheritImagePointMaleData() {
         return (m_InheritImagePointMaleData);
      }

      public DataAnchorImagePoints GetImagePointFemaleData() {
         return (m_ImagePointFemaleData);
      }

      public DataAnchorImagePoints GetInheritImagePointFemaleData() {
         return (m_InheritImagePointFemaleData);
      }

      /// <summary>
      /// Writes through okdefine whether any description exists, trying the own one first and then
      /// the inherited one; with neither, okdefine is false and the placeholder key below is
      /// returned. The pointer must point to writable memory, and callers need an unsafe context to
      /// pass it.
      /// </summary>
      unsafe public string GetTextDescription(bool* okdefine) {
         String    Description = null;

         Description = "IDS_NOTHINGDEFINE";
         *okdefine=false;
         if (GetDescriptionData()!=null) {
            *okdefine=true;
            Description = GetDescriptionData().GetString();
         }  else if (GetInheritDescriptionData()!=null) {
            *okdefine=true;
            Description = GetInheritDescriptionData().GetString();
         } 
         return ( Description );
      }

      /// <summary>
      /// Same fallback and okdefine contract as GetTextDescription, applied to the image name.
      /// </summary>
      unsafe public string GetTextImageName(bool* okdefine) {
         String    ImageName = null;

         ImageName = "IDS_NOTHINGDEFINE";
         *okdefine=false;
         if ( GetImageData()!=null) {
            *okdefine=true;
            ImageName = GetImageData().GetName();
         } else if (GetInheritImageData()!=null) {
            *okdefine=true;
            ImageName = GetInheritImageData().GetName();
         }
         return (ImageName);
      }

      /// <summary>
      /// Own image first, else the inherited one, else null.
      /// </summary>
      public Image GetImage() {
         Image myImage = null;

         myImage = null;
         if (GetImageData()!=null) {
            myImage= GetImageData().GetImage();        
         } else if (GetInheritImageData()!=null) {
            myImage= GetInheritImageData().GetImage();      
         }
         return (myImage);
      }

      /// <summary>
      /// Same fallback order as GetImage: the own image's size, else the inherited one's. Size is
      /// left as passed and false is returned when neither exists.
      /// </summary>
      public bool GetImageSize(ref Size ImageSize) {
         bool found = false;

         if (GetImageData()!=null) {
            ImageSize = GetImageData().GetSize();
            found = true;
         } else if (GetInheritImageData()!=null) {
            ImageSize = GetInheritImageData().GetSize();
            found = true;
         }
         return (found);
      }

      /// <summary>
      /// The own male point, else the inherited one; false when neither exists.
      /// </summary>
      public bool GetImageMalePoint(ref Point MalePoint) {
         bool found = false;

         if (GetImagePointMaleData()!=null) {
            MalePoint = GetImagePointMaleData().GetPoint();
            found = true;
         } else if (GetInheritImagePointMaleData()!=null) {
            MalePoint = GetInheritImagePointMaleData().GetPoint();
            found = true;
         }
         return (found);
      }

      /// <summary>
      /// The own female point, else the inherited one; false when neither exists.
      /// </summary>
      public bool GetImageFemalePoint(ref Point FemalePoint) {
         bool found = false;

         if (GetImagePointFemaleData()!=null) {
            FemalePoint = GetImagePointFemaleData().GetPoint();
            found = true;
         } else if (GetInheritImagePointFemaleData()!=null) {
            FemalePoint = GetInheritImagePointFemaleData().GetPoint();
            found = true;
         }
         return (found);
      }

      /// <summary>
      /// Tells which anchor the description comes from: this anchor's own id when it has its own
      /// part, the inherited part's anchor id otherwise, and -1 when neither exists. For example,
      /// with no own description and one inherited from anchor 12, the result is 12. The three
      /// methods below do the same for the image, the male point and the female point.
      /// </summary>
      public int GetIdInheritDescription() {
         int IdDescription=-1;

         if (GetDescriptionData()!=null) {
            IdDescription=(GetId());
         } else if (GetInheritDescriptionData()!=null) {
            IdDescription=(GetInheritDescriptionData().GetIdAnchor());
         } 
         return(IdDescription);
      }

      public int GetIdInheritImage() {
         int IdImage=-1;

         if (GetImageData()!=null) {
            IdImage=(GetId());
         } else if (GetInheritImageData()!=null) {
            IdImage=(GetInheritImageData().GetIdAnchor());
         } 
         return(IdImage);
      }

      public int GetIdInheritImageMalePoint() {
         int IdMalePoint=-1;

         if (GetImagePointMaleData()!=null) {
            IdMalePoint=(GetId());
         } else if (GetInheritImagePointMaleData()!=null) {
            IdMalePoint=(GetInheritImagePointMaleData().GetIdAnchor());
         } 
         return(IdMalePoint);
      }

      public int GetIdInheritImageFemalePoint() {
         int IdFemalePoint=-1;

         if (GetImagePointFemaleData()!=null) {
            IdFemalePoint=(GetId());
         } else if (GetInheritImagePointFemaleData()!=null) {
            IdFemalePoint=(GetInheritImagePointFemaleData().GetIdAnchor());
         } 
         return(IdFemalePoint);
      }

      /// <summary>
      /// These setters store values and references as given: no copy, no release of the old part
      /// and no modified flag. The Remove and Set...Informations methods below add that
      /// bookkeeping.
      /// </summary>
      public void SetTypeName(string sTypeName) {
         m_TypeName = sTypeName;
      }

      /// <summary>
      /// No range check is made, and any nonzero value makes both completeness checks fail.
      /// </summary>
      public void SetDeprecatedStatus(int DeprecatedStatus) {
         m_DeprecatedStatus = DeprecatedStatus;
      }

      public void SetDescriptionData(DataAnchorDescription DescriptionData) { 
         m_DescriptionData = DescriptionData;   
      }

      public void SetInheritDescriptionData(DataAnchorDescription InheritDescriptionData) {
         m_InheritDescriptionData = InheritDescriptionData;
      }

      public void  SetImageData( DataAnchorImage ImageData) {
         m_ImageData = ImageData;
      }

      public void SetInheritImageData(DataAnchorImage InheritImageData) {
         m_InheritImageData = InheritImageData;
      }

      public void SetImagePointMaleData(DataAnchorImagePoints ImagePointMaleData) {
         m_ImagePointMaleData = ImagePointMaleData;
      }
   		
      public void SetInheritImagePointMaleData(DataAnchorImagePoints InheritImagePointMaleData) {
         m_InheritImagePointMaleData = InheritImagePointMaleData;
      }

      public void SetImagePointFemaleData(DataAnchorImagePoints ImagePointFemaleData) {
         m_ImagePointFemaleData = ImagePointFemaleData;
      }

      public void SetInheritImagePointFemaleData(DataAnchorImagePoints InheritImagePointFemaleData) {
         m_InheritImagePointFemaleData = InheritImagePointFemaleData;
      }
      /// <summary>
      /// The image object gets its ReleaseImage() call before the reference is dropped. The definition is
      /// marked modified only when there was an own image; inherited data is left untouched. The
      /// three Remove methods below follow the same pattern.
      /// </summary>
      public void RemoveImage() {
         DataAnchorImage img = null;
      		
         if (GetImageData()!=null) {
            img = GetImageData();
            if ( img != null ) {
               img.ReleaseImage();
            }
            SetImageData(null);
            SetbModified(true);
         }
      } 

      public void RemoveTextDescription() {
         DataAnchorDescription descrip = null;
      		
         if (GetDescriptionData()!=null) {
            descrip = GetDescriptionData();
            if ( descrip != null ) {
               descrip.ReleaseDescription();
            }
            SetDescriptionData(null);
            SetbModified(true);
         }
      }   

      public void RemoveImagePointMaleInformations() {
         DataAnchorImagePoints imagepoint = null;
      		
         if (GetImagePointMaleData()!=null) {
            imagepoint = GetImagePointMaleData();
            if ( imagepoint != null ) {
               imagepoint.ReleaseImagePoints();
            }
            SetImagePointMaleData(null);
            SetbModified(true);
         }
      }   

      public void RemoveImagePointFemaleInformations() {
         DataAnchorImagePoints imagepoint = null;
      		
         if (GetImagePointFemaleData()!=null) {
            imagepoint = GetImagePointFemaleData();
            if ( imagepoint != null ) {
               imagepoint.ReleaseImagePoints();
            }
            SetImagePointFemaleData(null);
            SetbModified(true);
         }
      }   

      /// <summary>
      /// Flags the inherited male point object itself, not a copy, and marks this definition
      /// modified; with no inherited point nothing happens. The female variant and the two Approve
      /// methods, which clear the flag, follow the same rule.
      /// </summary>
      public void DeprecateInheritedImagePointMaleInformations() {
         if (GetInheritImagePointMaleData()!=null) {
            GetInheritImagePointMaleData().SetbDeprecated(true);
            SetbModified(true);
         }
      } 

      public void DeprecateInheritedImagePointFemaleInformations() {
         if (GetInheritImagePointFemaleData()!=null) {
            GetInheritImagePointFemaleData().SetbDeprecated(true);
            SetbModified(true);
         }
      }  

      public void ApproveInheritedImagePointMaleInformations() {
         if (GetInheritImagePointMaleData()!=null) {
            GetInheritImagePointMaleData().SetbDeprecated(false);
            SetbModified(true);
         }
      } 

      public void ApproveInheritedImagePointFemaleInformations() {
         if (GetInheritImagePointFemaleData()!=null) {
            GetInheritImagePointFemaleData().SetbDeprecated(false);
            SetbModified(true);
         }
      }
      /// <summary>
      /// Any existing own image gets ReleaseImage() and is replaced with a fresh DataAnchorImage, so no
      /// earlier field survives a new upload. Both the definition and the new image are marked
      /// modified.
      /// </summary>
      public void SetImageInformations(Image  myImage , string FileName, string Extension, Size image_size) {
         DataAnchorImage img = null;
      		
         if (GetImageData()!=null) {
            img = GetImageData();				
            if (img != null) {
               img.ReleaseImage();
            }
            SetImageData(null);		
         }
      		
         if (GetImageData()==null) {
            SetImageData(new DataAnchorImage());     
            SetbModified(true);
         }
   		
         if (GetImageData()!=null) { 
            GetImageData().SetbModified(true);
            GetImageData().SetImage(myImage);
            GetImageData().SetSize(ref image_size);
            GetImageData().SetName(FileName);
            GetImageData().SetExtension(Extension);
         }
      }

      /// <summary>
      /// Reuses an existing own description and only replaces its text; the definition is marked
      /// modified only when the part had to be created, while the description itself is marked on
      /// every call.
      /// </summary>
      public void SetDecription(string Description) {
         if (GetDescriptionData()==null) {
            SetDescriptionData(new DataAnchorDescription());           
            SetbModified(true);
         }
   		
         if (GetDescriptionData()!=null) {
            GetDescriptionData().SetString(Description) ;
            GetDescriptionData().SetbModified(true);
         }
      }


      /// <summary>
      /// Like SetDecription, reuses an own male point or creates one and marks the definition
      /// modified. The point records the id of the image in effect at this moment: own image, else
      /// inherited, else 0. A later image change does not update it, so the image has to be set
      /// first.
      /// </summary>
      public void SetMaleImagePointsInformations(Point malePoint) {		
         if (GetImagePointMaleData()==null) {
            SetImagePointMaleData(new DataAnchorImagePoints());         
            SetbModified(true);
         }
   		
         if (GetImagePointMaleData()!=null) {
            GetImagePointMaleData().SetbModified(true);
            GetImagePointMaleData().SetPoint(ref malePoint);
            int ImageId=0;
            if (GetImageData()!=null) 
               ImageId=GetImageData().GetId();
            else if (GetInheritImageData()!=null)
               ImageId=GetInheritImageData().GetId();
            GetImagePointMaleData().SetIdImage(ImageId);
         }
      }  

      /// <summary>
      /// Female counterpart of SetMaleImagePointsInformations, with the same image id lookup and 0
      /// when no image exists.
      /// </summary>
      public void SetFemaleImagePointsInformations(Point femalePoint) {
         if (GetImagePointFemaleData()==null) {
            SetImagePointFemaleData(new DataAnchorImagePoints());          
            SetbModified(true);
         }
   		
         if (GetImagePointFemaleData()!=null) {
            GetImagePointFemaleData().SetbModified(true);
            GetImagePointFemaleData().SetPoint(ref femalePoint);
            int ImageId=0;
            if (GetImageData()!=null) 
               ImageId=GetImageData().GetId();
            else if (GetInheritImageData()!=null)
               ImageId=GetInheritImageData().GetId();
            GetImagePointFemaleData().SetIdImage(ImageId);
         }
      } 
		
      /// <summary>
      /// Only suppresses finalization and releases no part; the Remove methods do that.
      /// </summary>
      public void Destroy() {
         System.GC.SuppressFinalize(this); 
      }

   }

}
