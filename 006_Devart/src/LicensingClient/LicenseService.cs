/*
 * Activates, deactivates and checks the status of a product license through a SOAP web service.
 * Each operation builds a fresh client with CreateClient, sends one request, and turns any failure
 * into a LicenseFaultException. That exception is thrown only after the client has been disposed
 * and the message passed to TraceLog. Activation writes the license bytes returned by the service
 * into a file whose directory and name come from LicenseUtils for the given product.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;
using Devart.SytaTor.Trial;
using Devart.LicensingService;
using Devart.Shell;

namespace LicensingClient
{
	/// <summary>
	/// Holds no state, so concurrent calls do not share a client or any data.
	/// </summary>
	internal class LicenseService
	{
		public LicenseService()
		{
		}

		public async Task DeactivateAsync(ServiceConfig parameters, IProductInfo productInfo, string licenseNumber, string hardwareId, CancellationToken cancellationToken)
		{
			// Passing the token to Task.Run only stops a task that has not started yet; once
			// Deactivate runs, cancellation is seen only at its explicit checks.
			await Task.Run(() => Deactivate(parameters, productInfo, licenseNumber, hardwareId, cancellationToken), cancellationToken);
		}

		public async Task ActivateAsync(ServiceConfig parameters, string licenseNumber, IProductInfo productInfo, CancellationToken cancellationToken)
		{
			await Task.Run(() => Activate(parameters, licenseNumber, productInfo, cancellationToken), cancellationToken);
		}

		public void Activate(ServiceConfig parameters, string licenseNumber, IProductInfo productInfo, CancellationToken cancellationToken)
		{
			TraceLog.k6DMj94avY(ResourceStrings.DlPRzW7W45(20572) + productInfo.GetString(ProductInfoString.ProductName));
			LicensingServiceClient client = CreateClient(parameters);
			Exception error = null;
			try
			{
				// Cancellation is checked only between steps, never during the blocking service
				// call, and the resulting OperationCanceledException is caught below and wrapped
				// like any other error.
				cancellationToken.ThrowIfCancellationRequested();
				// Sends the product code, edition, version, key and a locally computed hardware id
				// built by CreateProductLicenseRequest.
				ProductLicenseResponse response = client.GetProductLicenseByRequest(CreateProductLicenseRequest(parameters, productInfo, licenseNumber));
				if (response != null)
				{
					cancellationToken.ThrowIfCancellationRequested();
					// The file and directory names come from the product info, so different
					// products keep separate license files.
					string fileName = LicenseUtils.EJDJnuNctI(productInfo);
					string directory = LicenseUtils.IsMJsjdEHX(productInfo);
					if (!Directory.Exists(directory))
					{
						Directory.CreateDirectory(directory);
					}
					// WriteAllBytes replaces any license file already at this path.
					File.WriteAllBytes(Path.Combine(directory, fileName), response.LicenseData);
				}
				else
				{
					// A null response is treated as a failure rather than a silent no-op.
					error = new LicenseFaultException(ResourceStrings.DlPRzW7W45(20600));
				}
			}
			catch (EndpointNotFoundException)
			{
				// An unreachable endpoint gets its own resource message instead of the raw
				// exception text.
				error = new LicenseFaultException(LicenseUtils.DJAJhXU1yZ(ResourceStrings.DlPRzW7W45(20650)));
			}
			catch (FaultException ex)
			{
				error = new LicenseFaultException(ex);
			}
			catch (MessageSecurityException ex)
			{
				// A security exception that wraps a service fault gets a dedicated message; any
				// other security failure is wrapped as is.
				if (ex.InnerException is FaultException)
				{
					error = new LicenseFaultException(LicenseUtils.DJAJhXU1yZ(ResourceStrings.DlPRzW7W45(20720)));
				}
				else
				{
					error = new LicenseFaultException((Exception)ex);
				}
			}
			catch (Exception ex)
			{
				error = new LicenseFaultException(ex);
			}
			finally
			{
				// A client in the Faulted or Closed state is not disposed, because disposing a
				// faulted WCF client throws and would hide the captured error.
				if (client.State == CommunicationState.Opened || client.State == CommunicationState.Created)
				{
					((IDisposable)client).Dispose();
				}
			}
			// Throwing after the finally block means the client is released before the error is
			// logged and rethrown.
			if (error != null)
			{
				TraceLog.X3VMgfOqoK(error.Message);
				throw error;
			}
		}

		public void Deactivate(ServiceConfig parameters, IProductInfo productInfo, string licenseNumber, string hardwareId, CancellationToken cancellationToken)
		{
			TraceLog.k6DMj94avY(ResourceStrings.DlPRzW7W45(20788) + productInfo.GetString(ProductInfoString.ProductName));
			LicensingServiceClient client = CreateClient(parameters);
			Exception error = null;
			try
			{
				cancellationToken.ThrowIfCancellationRequested();
				DeactivationRequest request = new DeactivationRequest();
				request.LicenseNumber = licenseNumber;
				request.HardwareId = hardwareId;
				client.DeactivateProductLicense(request);
				// This check runs after the request has been sent, so a cancellation here still
				// raises an error even though the service may already have deactivated the
				// license.
				cancellationToken.ThrowIfCancellationRequested();
			}
			catch (EndpointNotFoundException)
			{
				error = new LicenseFaultException(LicenseUtils.DJAJhXU1yZ(ResourceStrings.DlPRzW7W45(20650)));
			}
			catch (FaultException ex)
			{
				error = new LicenseFaultException(ex);
			}
			catch (MessageSecurityException ex)
			{
				if (ex.InnerException is FaultException)
				{
					error = new LicenseFaultException(LicenseUtils.DJAJhXU1yZ(ResourceStrings.DlPRzW7W45(20720)));
				}
				else
				{
					error = new LicenseFaultException((Exception)ex);
				}
			}
			catch (Exception ex)
			{
				error = new LicenseFaultException(ex);
			}
			finally
			{
				if (client.State == CommunicationState.Opened || client.State == CommunicationState.Created)
				{
					((IDisposable)client).Dispose();
				}
			}
			if (error != null)
			{
				TraceLog.X3VMgfOqoK(error.Message);
				throw error;
			}
		}

		/// <summary>
		/// Unlike Deactivate, this takes no cancellation token and does not treat a wrapped service
		/// fault as a separate case.
		/// </summary>
		public LisenseStatus GetLicenseStatus(ServiceConfig parameters, IProductInfo productInfo, string licenseNumber, string hardwareId)
		{
			LicensingServiceClient client = CreateClient(parameters);
			Exception error = null;
			try
			{
				LicenseStatusRequest request = new LicenseStatusRequest();
				request.LicenseNumber = licenseNumber;
				request.HardwareId = hardwareId;
				request.Product = productInfo.GetString(ProductInfoString.ProductCode);
				request.Edition = productInfo.GetString(ProductInfoString.Edition);
				// The value returned by the service is passed straight back; the finally block
				// still disposes the client.
				return client.GetProductLicenseStatus(request);
			}
			catch (EndpointNotFoundException)
			{
				error = new LicenseFaultException(LicenseUtils.DJAJhXU1yZ(ResourceStrings.DlPRzW7W45(20650)));
			}
			catch (FaultException ex)
			{
				error = new LicenseFaultException(ex);
			}
			catch (Exception ex)
			{
				error = new LicenseFaultException(ex);
			}
			finally
			{
				if (client.State == CommunicationState.Opened || client.State == CommunicationState.Created)
				{
					((IDisposable)client).Dispose();
				}
			}
			if (error != null)
			{
				TraceLog.X3VMgfOqoK(error.Message);
				throw error;
			}
			return LisenseStatus.Valid;
		}

		public static LicenseActivation CreateProductLicenseRequest(ServiceConfig parameters, IProductInfo productInfo, string activationKey)
		{
			Version version = new Version(productInfo.Version.Major, productInfo.Version.Minor, productInfo.Version.Build);
			// The hardware id is computed here, while Deactivate and GetLicenseStatus take it from
			// the caller.
			string hardwareId = HardwareIdentity.j1VlqHc0Fn();
			return new LicenseActivation
			{
				ActivationKey = activationKey,
				Edition = productInfo.GetString(ProductInfoString.Edition),
				HardwareId = hardwareId,
				Product = productInfo.GetString(ProductInfoString.ProductCode),
				Version = version,
				UseMacHID = parameters.QL0kg61AS4()
			};
		}

		private static LicensingServiceClient CreateClient(ServiceConfig parameters)
		{
			EndpointAddress address = new EndpointAddress(parameters.ypTkII4YEj());
			// Uses HTTPS for transport security and sends a user name and password inside the SOAP
			// message, so the transport itself needs no client credential.
			WSHttpBinding binding = new WSHttpBinding(SecurityMode.TransportWithMessageCredential);
			binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
			binding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
			ServiceEndpoint endpoint = new ServiceEndpoint(ContractDescription.GetContract(typeof(DevartLicensing)), binding, address);
			// The credentials behavior is added to the endpoint before the client is created, and
			// the user name and password are set on it below.
			endpoint.EndpointBehaviors.Add(new ClientCredentials());
			LicensingServiceClient client = new LicensingServiceClient(endpoint);
			client.ClientCredentials.UserName.UserName = ResourceStrings.DlPRzW7W45(20820);
			client.ClientCredentials.UserName.Password = ResourceStrings.DlPRzW7W45(20838);
			return client;
		}
	}
}
