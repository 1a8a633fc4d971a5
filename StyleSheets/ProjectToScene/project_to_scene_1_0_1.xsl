<?xml version="1.0" encoding="utf-8"?>
<!-- Scene project (.scproj) to scene (.scene), scene file format 1_0_1: the project's content
     unchanged, its root stamped with the scene_version that SceneToProject keys on. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <!-- The configured scene editor version (Config SceneVersion). -->
  <xsl:param name="version"/>
  <xsl:template match="/*">
    <xsl:copy>
      <xsl:copy-of select="namespace::*"/>
      <xsl:apply-templates select="@*[name() != 'scene_version']"/>
      <xsl:attribute name="scene_version">1_0_1</xsl:attribute>
      <xsl:apply-templates select="node()"/>
    </xsl:copy>
  </xsl:template>
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>
</xsl:stylesheet>
