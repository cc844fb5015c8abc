/*
 * Shows a live camera preview, takes one photo and accepts it only if a face check passes.
 * OnCreateView adds the Preview view and notes the back-facing camera, OnResume opens a camera and
 * hands it to the preview, and OnPause releases it. The capture button sends the JPEG to
 * OnPictureTaken, which scales and rotates it into CommonVariables.bitmapPicture and stores a
 * URL-encoded Base64 PNG of it. Exactly one face with an eye distance between 80 and 150 pixels
 * opens DialogCamaraPreview; any other result reopens the camera for a retake.
 */
using System;
using System.IO;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Hardware;
using Android.Graphics;
using System.Collections.Generic;
using Android.Runtime;
using Android.Widget;
using Newtonsoft.Json;
using Java.Net;
using Bralerio.AppServices.Info;
using Android.Locations;
using Android.Content;
using Android.Media;
using PCLCrypto;
using Android.Provider;

namespace PCVCClientApp
{
	public class ImageCameraPreview : Fragment, Android.Hardware.Camera.IPictureCallback
	{
		Android.Views.View view;
		Preview mPreview;
		CameraPreview mPreview1;
		Android.Hardware.Camera mCamera;
		int numberOfCameras;
		Bitmap bitmapPicture;
		int cameraCurrentlyLocked;
		int defaultCameraId;
		FrameLayout preview;
		Button btnCapture;
		ISharedPreferences prefs;
		ISharedPreferencesEditor Editor;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// The "PCVC" preferences are opened here so OnPictureTaken can record that a capture
			// happened.
			prefs = Android.App.Application.Context.GetSharedPreferences("PCVC", FileCreationMode.Private);

		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			
			view = inflater.Inflate(Resource.Layout.CameraPreview, container, false);
			// The action bar is hidden for as long as the camera screen is shown.
			CommonVariables.llactionbar.Visibility = ViewStates.Gone;
			mPreview = new Preview(Activity);
			preview = (FrameLayout)view.FindViewById(Resource.Id.camera_preview);
			btnCapture = (Button)view.FindViewById(Resource.Id.btnCapture);
			btnCapture.Click += btnCapture_Click;
			
			preview.AddView(mPreview);			
			numberOfCameras = Android.Hardware.Camera.NumberOfCameras;
			Android.Hardware.Camera.CameraInfo cameraInfo = new Android.Hardware.Camera.CameraInfo();
			// Keeps the index of the last back-facing camera; if none faces back, defaultCameraId
			// stays 0.
			for (int i = 0; i < numberOfCameras; i++)
			{
				Android.Hardware.Camera.GetCameraInfo(i, cameraInfo);
				if (cameraInfo.Facing == CameraFacing.Back)
				{
					defaultCameraId = i;
				}
			}
			return view;
		}
        private void btnCapture_Click(object sender, EventArgs e)
        {
			try
			{
                preview.Enabled = false;
                // Only the JPEG callback is given, and this fragment is that callback. The preview
                // frame is disabled while the shot is taken and enabled again if the call throws.
                mCamera.TakePicture(null, null, null, this);
			}
			catch (Exception ex) { preview.Enabled = true; }
		}

		public override void OnResume()
		{
			base.OnResume();
			// Opens the camera one index past cameraCurrentlyLocked, wrapping round. The first
			// time, cameraCurrentlyLocked is 0, so with two cameras camera 1 opens. Afterwards it
			// holds defaultCameraId, so with the back camera at index 0, camera 1 opens again.
			// Rotating the display 90 degrees shows the preview upright in portrait.
			mCamera = Android.Hardware.Camera.Open((cameraCurrentlyLocked + 1) % numberOfCameras);
			mCamera.SetDisplayOrientation(90);
			cameraCurrentlyLocked = defaultCameraId;
			mPreview.PreviewCamera = mCamera;
			
			// Removing and re-adding the preview view makes it pick up the newly opened camera.
			preview.RemoveView(mPreview);
			preview.AddView(mPreview);
		}

		public override void OnPause()
		{
			base.OnPause();
			// The camera is released on every pause so OnResume can open it again.
			if (mCamera != null)
			{
				mCamera.SetDisplayOrientation(90);
				mPreview.PreviewCamera = null;
				mCamera.Release();
				mCamera = null;
			}
		}

		string pictureName = "";
		#region IPictureCallback implementation
		public void OnPictureTaken(byte[] data, Android.Hardware.Camera camera)
		{
			try
			{

				Editor = prefs.Edit();
				// Records in the shared preferences that a photo was captured, before the image is
				// processed.
				Editor.PutBoolean("ImageCapture", true);
				Editor.Commit();

				// Decoding as RGB_565 matches the format Android's FaceDetector works on. The
				// image is then squeezed to 400 by 400, ignoring its aspect ratio, and turned 90
				// degrees counter-clockwise.
				var options = new BitmapFactory.Options
				{
					InPreferredConfig = Bitmap.Config.Rgb565,
					InScaled = false,
					InDither = false
				};
				CommonVariables.bitmapPicture = BitmapFactory.DecodeByteArray(data, 0, data.Length, options);
				Matrix mtx = new Matrix();
				mtx.PostRotate(-90);
                Bitmap bitmapResized = Bitmap.CreateScaledBitmap(CommonVariables.bitmapPicture, 400, 400, true);
                CommonVariables.bitmapPicture = Bitmap.CreateBitmap(bitmapResized, 0, 0, bitmapResized.Width, bitmapResized.Height, mtx, true);

                Bitmap bitmap = CommonVariables.bitmapPicture;
				FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();


				#region Faces Detection
				if (bitmap != null)
				{
					int bitmapWidth = bitmap.Width;
					int bitmapHeight = bitmap.Height;
					// Looks for up to 5 faces in the 400 by 400 image.
					FaceDetector myFaceDetect = new FaceDetector(bitmapWidth,
							bitmapHeight, 5);
					FaceDetector.Face[] myFace = new FaceDetector.Face[5];
					byte[] images = null;
					if (bitmap != null)
					{
						MemoryStream stream = new MemoryStream();
						// PNG is lossless, so the quality argument 0 has no effect; the bytes are
						// Base64-encoded and then URL-encoded as UTF-8.
						bitmap.Compress(Bitmap.CompressFormat.Png, 0, stream);
						images = stream.ToArray();
					}
					CommonVariables.bytearray = URLEncoder.Encode(System.Convert.ToBase64String(images), "utf-8");
					Paint myPaint = new Paint();
					Paint drawPaint;
					drawPaint = new Paint();
					myPaint.Dither = true;
					drawPaint.Color = Color.Red;
					drawPaint.SetStyle(Paint.Style.Stroke);
					drawPaint.StrokeWidth = 2;
					Canvas canvas = new Canvas();
					canvas.SetBitmap(bitmap);
					int faceCount = myFaceDetect.FindFaces(bitmap, myFace);
					PointF midpoint = new PointF();
					float eyesDistance = 0.0f;
					System.Console.WriteLine("Number of faces found: " + faceCount.ToString());
					if (faceCount > 0)
					{
                            // With several faces, the user is warned and the camera is released
                            // and opened again for a retake, by the same steps as OnPause and
                            // OnResume.
                            if (faceCount > 1)
                            {
                                CommonFunctions.ShowAlert(Activity, "More than a single face detected in the photo", "please take the photo again");
                                if (mCamera != null)
                                {
                                preview.Enabled = true;
                                mCamera.SetDisplayOrientation(90);
                                        mPreview.PreviewCamera = null;
                                        mCamera.Release();
                                        mCamera = null;
                                }
                                mCamera = Android.Hardware.Camera.Open((cameraCurrentlyLocked + 1) % numberOfCameras);
                                    mCamera.SetDisplayOrientation(90);
                                    cameraCurrentlyLocked = defaultCameraId;
                                    mPreview.PreviewCamera = mCamera;

                                    preview.RemoveView(mPreview);
                                    preview.AddView(mPreview);
                                
                            }
                            else
                            {
                                for (int count = 0; count < faceCount; count++)
						{
							myFace[count].GetMidPoint(midpoint);
							eyesDistance = myFace[count].EyesDistance();
							myFace[count].Confidence();
							// The eye distance, in pixels of the 400-pixel image, works as a
							// distance check: eyes 100 pixels apart pass, while 60 or 160 fail and
							// the camera is reopened without an alert.
							if (eyesDistance > 80 && eyesDistance < 150)
							{

								DialogCamaraPreview dialog = new DialogCamaraPreview();
								dialog.Show(fragmentTransaction, "Dialog");
								dialog.Cancelable = false;
								try
								{
									// Removing this fragment after showing the dialog lets OnPause
									// release the camera; a failure here is ignored and the dialog
									// stays up.
									Activity.FragmentManager.BeginTransaction().Remove(this).Commit();
								}
								catch (Exception e) { }

							}

							else
							{
									if (mCamera != null)
								{
									preview.Enabled = true;
									mCamera.SetDisplayOrientation(90);
									mPreview.PreviewCamera = null;
									mCamera.Release();
									mCamera = null;

								}
								mCamera = Android.Hardware.Camera.Open((cameraCurrentlyLocked + 1) % numberOfCameras);
								mCamera.SetDisplayOrientation(90);
								cameraCurrentlyLocked = defaultCameraId;
								mPreview.PreviewCamera = mCamera;

								preview.RemoveView(mPreview);
								preview.AddView(mPreview);
							}
						}
					}
                    }
					else
					{
                        // With no face found, the user is told how to retake the photo and the
                        // camera is reopened.
                        CommonFunctions.ShowAlert(Activity, "Face not detected", "Retake photo by holding the camera in front of your face and under proper light conditions.");
						if (mCamera != null)
						{
							preview.Enabled = true;
							mCamera.SetDisplayOrientation(90);
						mPreview.PreviewCamera = null;
						mCamera.Release();
						mCamera = null;
						}
						mCamera = Android.Hardware.Camera.Open((cameraCurrentlyLocked + 1) % numberOfCameras);
						mCamera.SetDisplayOrientation(90);
						cameraCurrentlyLocked = defaultCameraId;
						mPreview.PreviewCamera = mCamera;

						preview.RemoveView(mPreview);
						preview.AddView(mPreview);
					}
				}
				#endregion

            }


            catch (Exception e)
			{
				// The capture is given back for a retake: the preview restarts on the camera still
				// held, and the user is told.
				preview.Enabled = true;
				mPreview.PreviewCamera = mCamera;
				CommonFunctions.ShowAlert(Activity, "Photo not taken", "please take the photo again");
			}


		}
		#endregion
		
	}

}
