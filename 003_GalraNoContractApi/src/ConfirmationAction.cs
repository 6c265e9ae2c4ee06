/*
 * Lists the actions a confirmation message reports for an item; None is the default value.
 */
namespace GalraNo.Contract.Api
{
    public enum ConfirmationAction
    {
        None,
        Add,       
        Update,     
        Delete,   
        Renew,     
        Erx,        
        Review,    
        ReviewAll, 
        Fax,        
        Image,      
        IcsImage,
        Print
    }
}
