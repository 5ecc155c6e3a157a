using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using Devart.SytaTor.Trial;

namespace Devart.LicensingService
{
	/// <summary>
	/// The licensing web service's operations that the program calls.
	/// </summary>
	[ServiceContract]
	public interface DevartLicensing
	{
		[OperationContract]
		ProductLicenseResponse GetProductLicenseByRequest(LicenseActivation request);

		[OperationContract]
		LisenseStatus GetProductLicenseStatus(LicenseStatusRequest request);

		[OperationContract]
		void DeactivateProductLicense(DeactivationRequest request);
	}

	/// <summary>
	/// The client of the licensing web service, over the endpoint it is given.
	/// </summary>
	public class LicensingServiceClient : ClientBase<DevartLicensing>, DevartLicensing
	{
		public LicensingServiceClient(ServiceEndpoint endpoint)
			: base(endpoint)
		{
		}

		public ProductLicenseResponse GetProductLicenseByRequest(LicenseActivation request)
		{
			return Channel.GetProductLicenseByRequest(request);
		}

		public LisenseStatus GetProductLicenseStatus(LicenseStatusRequest request)
		{
			return Channel.GetProductLicenseStatus(request);
		}

		public void DeactivateProductLicense(DeactivationRequest request)
		{
			Channel.DeactivateProductLicense(request);
		}
	}

	/// <summary>
	/// The service's answer to an activation: the bytes of the license file.
	/// </summary>
	[DataContract]
	public class ProductLicenseResponse
	{
		[DataMember]
		public byte[] LicenseData { get; set; }
	}

	[DataContract]
	public class LicenseStatusRequest
	{
		[DataMember]
		public string LicenseNumber { get; set; }

		[DataMember]
		public string HardwareId { get; set; }

		[DataMember]
		public string Product { get; set; }

		[DataMember]
		public string Edition { get; set; }
	}

	[DataContract]
	public class DeactivationRequest
	{
		[DataMember]
		public string LicenseNumber { get; set; }

		[DataMember]
		public string HardwareId { get; set; }
	}

	public enum LisenseStatus
	{
		Valid
	}
}

namespace Devart.SytaTor.Trial
{
	/// <summary>
	/// An activation request: sent to the licensing service, or saved for offline activation.
	/// </summary>
	[DataContract]
	public class LicenseActivation
	{
		[DataMember]
		public string Product { get; set; }

		[DataMember]
		public string Edition { get; set; }

		[DataMember]
		public Version Version { get; set; }

		[DataMember]
		public string HardwareId { get; set; }

		[DataMember]
		public bool UseMacHID { get; set; }

		[DataMember]
		public string ActivationKey { get; set; }
	}
}

namespace LicensingClient
{
	/// <summary>
	/// Settings of the licensing service that LicenseService calls: the endpoint it is given and
	/// whether the hardware id is the one made from the network adapters' addresses.
	/// </summary>
	internal class ServiceConfig
	{
		private readonly string address;
		private readonly bool useMacHardwareId;

		public ServiceConfig(string address, bool useMacHardwareId)
		{
			this.address = address;
			this.useMacHardwareId = useMacHardwareId;
		}

		/// <summary>
		/// The endpoint address of the licensing service.
		/// </summary>
		public string ypTkII4YEj()
		{
			return address;
		}

		/// <summary>
		/// Whether the activation request asks for the hardware id made from the MAC addresses.
		/// </summary>
		public bool QL0kg61AS4()
		{
			return useMacHardwareId;
		}
	}
}
