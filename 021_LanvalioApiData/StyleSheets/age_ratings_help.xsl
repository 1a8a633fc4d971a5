<?xml version="1.0" encoding="utf-8"?>
<!-- Writes the AgeRatings data made by age_ratings.xsl as help text: the ratings each system
     accepts and its content descriptors, then the systems each country uses. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" />
  <!-- Each line is prefixed like the rest of the help text. -->
  <xsl:variable name="newline" select="'&#10;>>> '" />
  <xsl:template match="/age_ratings">
    <xsl:value-of select="concat($newline, 'Age Ratings:')" />
    <xsl:for-each select="rating_system">
      <xsl:value-of select="concat($newline, $tab, @name, ':', $newline, $tab, $tab, 'Ratings: ')" />
      <xsl:for-each select="rating">
        <xsl:value-of select="@value" />
        <xsl:if test="position() != last()">, </xsl:if>
      </xsl:for-each>
      <xsl:value-of select="concat($newline, $tab, $tab, 'Content descriptors: ')" />
      <xsl:for-each select="content_descriptor">
        <xsl:value-of select="@name" />
        <xsl:if test="position() != last()">, </xsl:if>
      </xsl:for-each>
    </xsl:for-each>
    <xsl:value-of select="concat($newline, 'Countries:')" />
    <xsl:for-each select="country">
      <xsl:value-of select="concat($newline, $tab, @code, ' (', @name, '): ')" />
      <xsl:for-each select="rating_system">
        <xsl:value-of select="@name" />
        <xsl:if test="position() != last()">, </xsl:if>
      </xsl:for-each>
    </xsl:for-each>
  </xsl:template>
  <xsl:variable name="tab" select="'&#9;'" />
</xsl:stylesheet>
