/*
 * Three result codes with fixed values: Success 0, NotAvailable 1, Error 2.
 */
namespace SWorker
{
	public enum SocialWorkerResult
	{
		Success = 0, 
		NotAvailable = 1, 
		Error = 2, 
	}
}
