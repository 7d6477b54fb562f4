namespace TORRIDOR.Models {
	/// <summary>Element types of SchedulerDataObject (dataObject.cs); no member is read by this code.</summary>
	public class CustomAppointment {
	}

	public class CustomResource {
	}
}
