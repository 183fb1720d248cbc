 /*
  * Supplies the iOS Facebook implementation to the shared loader through FBComponentFactory.
  */
 using static FB;
 
 namespace Facebook {
     public class IOSFacebookLoader : CompiledFacebookLoader {
         protected override IFacebook fb {
             get {
                 return FBComponentFactory.GetComponent<IOSFacebook>();
             }
         }
     }
 }
