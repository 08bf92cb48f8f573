/*
 * Renders the view of a scene camera named LightCamera into a 2048×2048 render texture and hands
 * that texture, with the light's world-to-clip matrix, to a Projector's material so the projector
 * can draw shadows. Start looks up the cameras and projector by name, creates the texture and sets
 * a first matrix. Each Update recomputes the light's far plane from the characters' positions,
 * rebuilds the matrix, renders the light camera by hand and binds the texture. Holding A writes
 * the texture to a PNG. Two helpers build view and orthographic projection matrices by hand.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
public class FakeShadow : MonoBehaviour {
	Matrix4x4 m_projMatrix;
	RenderTexture shadowTexture;
	Camera lightCamera ;
	Camera realCamera ;
	Shader depthShader ;
	Projector proj;
	Matrix4x4 matVP;
	public List<Transform> CharactorList;

 	// Use this for initialization
	void Start () {
		depthShader = Shader.Find("depthShader");
		realCamera = GameObject.Find("RealCamera").GetComponent<Camera>();
		lightCamera = GameObject.Find("LightCamera").GetComponent<Camera>();
		// Disabled so the light camera renders only when Update calls Render, after the matrix and
		// far plane are updated.
		lightCamera.enabled = false;

		int res =  2048;
 		// The texture is square and ARGB32, and the 0 depth-bit argument gives it no depth buffer.
 		shadowTexture = new RenderTexture(res, res, 0,RenderTextureFormat.ARGB32);
		shadowTexture.name = "shadowTexture" + GetInstanceID();
		shadowTexture.isPowerOfTwo = true;
		shadowTexture .hideFlags = HideFlags.DontSave;
		lightCamera.targetTexture= shadowTexture;

		proj = GameObject.Find("ShadowCreater").GetComponent<Projector>();
		// The projector frustum copies the real camera's near plane, far plane and field of view.
		proj.nearClipPlane = realCamera.nearClipPlane;
 		proj.farClipPlane = realCamera.farClipPlane;
 		proj.fieldOfView = realCamera.fieldOfView;


		// Passing true adjusts the projection for rendering into a texture on the current graphics
		// API. Multiplying by worldToCameraMatrix gives world to light clip space. It is set here
		// so the material has a matrix before the first Update.
		matVP = GL.GetGPUProjectionMatrix(lightCamera.projectionMatrix, true) * lightCamera.worldToCameraMatrix;
		proj.material.SetMatrix("ShadowMatrix", matVP);
	}

	// Update is called once per frame
	void Update () {
		CreateCameraProjecterMatrix();
		proj.material.SetMatrix("ShadowMatrix", matVP);
		lightCamera.Render();
		proj.material.SetTexture("_ShadowTex", shadowTexture);  

		if(Input.GetKey(KeyCode.A))
		{
		    Texture2D pTex = new Texture2D(shadowTexture.width, shadowTexture.height);
		    RenderTexture.active = shadowTexture;
		    pTex.ReadPixels(new Rect(0, 0, shadowTexture.width, shadowTexture.height), 0, 0);
		    pTex.Apply();
		    RenderTexture.active = null;
		    File.WriteAllBytes(Application.streamingAssetsPath + "/11.png", pTex.EncodeToPNG());
		    Destroy(pTex);
		}
	}

	void FixedUpdate ()
	{
		
	}

	void CreateCameraProjecterMatrix()
	{
		// The start values are ±500000, so the first character's position replaces both the
		// maximum and the minimum.
		Vector3 v3MaxInLightViewSpace = -Vector3.one * 500000.0f;
		Vector3 v3MinInLightViewSpace =  Vector3.one * 500000.0f;
		// With no characters there are no bounds; the light camera keeps its last far plane.
		if (CharactorList.Count == 0)
		{
			return;
		}
		for(int i = 0; i < CharactorList.Count; ++i)
		{
			
			foreach (Transform subTransform in CharactorList[i].GetComponentsInChildren<Transform>())
			{
			}
			// Only each listed transform's own position is bounded, moved into light view space.
			Vector3 v3P = lightCamera.worldToCameraMatrix.MultiplyPoint3x4(CharactorList[i].position);
			if(v3P.x > v3MaxInLightViewSpace.x)
			{
				v3MaxInLightViewSpace.x = v3P.x;
			}
			if(v3P.y > v3MaxInLightViewSpace.y)
			{
				v3MaxInLightViewSpace.y =  v3P.y;
			}
			if(v3P.z > v3MaxInLightViewSpace.z)
			{
				v3MaxInLightViewSpace.z = v3P.z;
			}
			if(v3P.x < v3MinInLightViewSpace.x)
			{
				v3MinInLightViewSpace.x = v3P.x;
			}
			if(v3P.y < v3MinInLightViewSpace.y)
			{
				v3MinInLightViewSpace.y = v3P.y;
			}
			if(v3P.z < v3MinInLightViewSpace.z)
			{
				v3MinInLightViewSpace.z = v3P.z;
			}
		}
		//light一定是向下的
		
		Vector3 v3Len = v3MaxInLightViewSpace  - v3MinInLightViewSpace;
		// v3TLen keeps only the x and y spread, so fWidth is the diagonal of that spread.
		Vector3 v3TLen = v3Len;
		v3TLen.z = 0;
		float fWidth = v3TLen.magnitude;
		
		
		// The far plane is the depth spread plus 50. For characters at light-view z −10 and −30,
		// the spread is 20 and the far plane is 70. A single character gives 50.
		lightCamera.farClipPlane = v3Len.z + 50;
		// Recomputed because projectionMatrix changes with farClipPlane.
		matVP = GL.GetGPUProjectionMatrix(lightCamera.projectionMatrix, true) * lightCamera.worldToCameraMatrix;
		
	}
	/// <summary>
	/// The normalized axes become the rows and the translation is −dot(axis, pos), so pos maps to
	/// the origin. For pos (0,10,0) and up (0,1,0), dy is −10. The vectors are structs, so
	/// normalizing leaves the caller's copies unchanged.
	/// </summary>
	void CreateViewMatrix(
		ref Matrix4x4 viewMatrix, 
		Vector3 look, 
		Vector3 up, 
		Vector3 right, 
		Vector3 pos)
	{
		look.Normalize();
		up.Normalize();
		right.Normalize();
		
		float dx = -Vector3.Dot(right, pos);
		float dy = -Vector3.Dot(up, pos);
		float dz = -Vector3.Dot(look, pos);
		
		viewMatrix.m00 = right.x;
		viewMatrix.m10 = up.x;
		viewMatrix.m20 = look.x;
		viewMatrix.m30 = 0.0f;
		
		viewMatrix.m01 = right.y;
		viewMatrix.m11 = up.y;
		viewMatrix.m21 = look.y;
		viewMatrix.m31 = 0.0f;
		
		viewMatrix.m02 = right.z;
		viewMatrix.m12 = up.z;
		viewMatrix.m22 = look.z;
		viewMatrix.m32 = 0.0f;
		
		viewMatrix.m03 = dx;
		viewMatrix.m13 = dy;
		viewMatrix.m23 = dz;
		viewMatrix.m33 = 1.0f;
	}
	
	/// <summary>
	/// The x and y of the box map to −1..1 and z maps to 0..1. For x from 0 to 4, x1 is 0.5 and z1
	/// is −1, so 0→−1 and 4→1. For z from 2 to 6, q is 0.25 and q2 is −0.5, so 2→0 and 6→1.
	/// </summary>
	void CreateOrthogonalProjectMatrix(
		ref Matrix4x4 projectMatrix,
		Vector3 v3MaxInViewSpace,
		Vector3 v3MinInViewSpace)
	{
		float q;
		float x1 = 2.0f / (v3MaxInViewSpace.x - v3MinInViewSpace.x);
		float y1 = 2.0f / (v3MaxInViewSpace.y - v3MinInViewSpace.y);
		float z1 = -0.5f * (v3MaxInViewSpace.x + v3MinInViewSpace.x) * x1;
		float z2 = -0.5f * (v3MaxInViewSpace.y + v3MinInViewSpace.y) * y1;
		q = 1.0f / (v3MaxInViewSpace.z - v3MinInViewSpace.z);
		float q2 = -v3MinInViewSpace.z * q;
		
		
		
		projectMatrix.m00 = x1;
		projectMatrix.m01 = 0.0f;
		projectMatrix.m02 = 0.0f;
		projectMatrix.m03 = z1;
		
		projectMatrix.m10 = 0.0f;
		projectMatrix.m11 = y1;
		projectMatrix.m12 = 0.0f;
		projectMatrix.m13 = z2;
		
		projectMatrix.m20 = 0.0f;
		projectMatrix.m21 = 0.0f;
		projectMatrix.m22 = q;
		projectMatrix.m23 = q2;
		
		projectMatrix.m30 = 0.0f;
		projectMatrix.m31 = 0.0f;
		projectMatrix.m32 = 0.0f;
		projectMatrix.m33 = 1.0f;
	}
}
